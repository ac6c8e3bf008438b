/*
 * Payloads read back from the backend. They are a verification key, which UserLoginRequest also
 * carries, and the current profile, with the same fields as UserRegisterRequest. LoginData, in its
 * own namespace, holds the name, profile level and a reset-password flag.
 */
namespace Dto.Response
{
    public class VerificationResponse
    {
        public string VerificationKey { get; set; }
    }

    public class UserCurrentProfileViewModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CityName { get; set; }
        public string NationalCode { get; set; }
        public string EmailAddress { get; set; }
        public string GenderId { get; set; }
        public string StateId { get; set; }
    }
}

namespace Service.Dto
{
    public class LoginData
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int ProfileLevel { get; set; }
        public bool IsResetPassword { get; set; }
    }
}
