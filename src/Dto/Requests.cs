/*
 * Request bodies the client sends to the backend for login, password change, registration,
 * feedback and notification calls. They are bare auto-properties with no defaults or checks, so
 * any string left unset stays null.
 */
namespace Dto.Request
{
    public class UserLoginRequest
    {
        public string CellPhoneNumber { get; set; }
        public string Password { get; set; }
        public string VerificationKey { get; set; }
        public string IP { get; set; }
        public string UserMachineId { get; set; }
        public string ClientVersion { get; set; }
        public string SessionId { get; set; }
        /// <summary>
        /// IsAndroid appears here and on both notification requests below.
        /// </summary>
        public bool IsAndroid { get; set; }
        public bool IsClientLogin { get; set; }
    }

    public class ChangePasswordRequest
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }

    public class UserRegisterRequest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CityName { get; set; }
        public string EmailAddress { get; set; }
        public string NationalCode { get; set; }
        /// <summary>
        /// GenderId and StateId are carried as strings, not numbers.
        /// </summary>
        public string GenderId { get; set; }
        public string StateId { get; set; }
    }

    public class UserFeedbackRequest
    {
        public string Subject { get; set; }
        public string Message { get; set; }
        public string DeviceInfo { get; set; }
    }

    public class UserNotificationRequest
    {
        public bool IsAndroid { get; set; }
    }

    public class UserNotifSeenRequest
    {
        /// <summary>
        /// NotifId names the notification that the seen and deleted flags apply to.
        /// </summary>
        public Guid NotifId { get; set; }
        public bool UserHaveSeen { get; set; }
        public bool UserHaveDeleted { get; set; }
        public bool IsAndroid { get; set; }
    }
}
