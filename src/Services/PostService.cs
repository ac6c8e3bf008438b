/*
 * Wraps each write endpoint in one call to the inherited PostAsync, which sends the request object
 * as JSON to a path from Urls under Urls.ROOT_URL. PostAsync stores any Token header found in the
 * reply, so a successful login here replaces the token that GetService and later posts send.
 */
using Dto;
using Dto.Request;
using Infrastructure;
using System.Threading.Tasks;
using Utility;

namespace Services
{

    public class PostService : RestService
    {
        public PostService(HttpClient httpClient) : base(httpClient)
        {
            this.BaseUrl = Urls.ROOT_URL;
        }

        /// <summary>
        /// A non-2xx reply throws before its headers are read, so a failed login returns null and
        /// leaves the stored token unchanged.
        /// </summary>
        public async Task<ResponseViewModel> UserLoginPostAsync(UserLoginRequest viewModel)
        {
            return await PostAsync<UserLoginRequest, ResponseViewModel>(Urls.URL_LOGIN, viewModel);
        }

        public async Task<ResponseViewModel> ChangePasswordAsync(ChangePasswordRequest viewModel)
        {
            return await PostAsync<ChangePasswordRequest, ResponseViewModel>(Urls.ChangePassword, viewModel);
        }

        public async Task<ResponseViewModel> LogoutPostAsync(UserLoginRequest viewModel)
        {
            // Logout reuses the login request type as its body, and any Token in its reply is
            // stored like any other.
            return await PostAsync<UserLoginRequest, ResponseViewModel>(Urls.URL_LOGOUT, viewModel);
        }

        public async Task<ResponseViewModel> CompleteProfileAsync(UserRegisterRequest viewModel)
        {
            return await PostAsync<UserRegisterRequest, ResponseViewModel>(Urls.URL_CompleteRegister, viewModel);
        }

        public async Task<ResponseViewModel> FeedbackPostAsync(UserFeedbackRequest viewModel)
        {
            return await PostAsync<UserFeedbackRequest, ResponseViewModel>(Urls.Feedback, viewModel);
        }

        public async Task<ResponseViewModel> GetNotifiesPostAsync(UserNotificationRequest viewModel)
        {
            // The same request type serves both getnotifies and getseen; only the path differs.
            return await PostAsync<UserNotificationRequest, ResponseViewModel>(Urls.getnotifies, viewModel);
        }

        public async Task<ResponseViewModel> GetSeenPostAsync(UserNotificationRequest viewModel)
        {
            return await PostAsync<UserNotificationRequest, ResponseViewModel>(Urls.getseen, viewModel);
        }

        public async Task<ResponseViewModel> SetOnNotifiesPostAsync(UserNotifSeenRequest viewModel)
        {
            return await PostAsync<UserNotifSeenRequest, ResponseViewModel>(Urls.setonnotifies, viewModel);
        }

    }


}
