/*
 * Gives the rules page a bindable text that is set when the view model is built; the view model
 * adds no commands and loads nothing of its own.
 */
namespace RalteRex.ViewModels
{
    /// <summary>
    /// The rules page shows a fixed text; the server has no endpoint for it.
    /// </summary>
    public partial class RulesPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Six numbered rules in Persian, separated by blank lines. As an observable property,
        /// setting RulesText later would also update the bound view.
        /// </summary>
        [ObservableProperty]
        private string _rulesText =
            "۱. حساب کاربری هر شخص با شماره همراه او ساخته می‌شود و استفاده از آن تنها برای خود او مجاز است.\n\n" +
            "۲. محتوای آموزشی دوره‌ها (فیلم، صوت، فایل و تصویر) تنها برای استفاده شخصی خریدار است و انتشار، فروش یا در اختیار دیگران گذاشتن آن مجاز نیست.\n\n" +
            "۳. شماره همراه شما روی فایل‌های نمایش داده شده درج می‌شود.\n\n" +
            "۴. هر پکیج پس از خرید، در بخش «دوره های من» در دسترس است.\n\n" +
            "۵. اطلاعات شخصی کاربران نزد ما محفوظ است و جز برای ارائه خدمات برنامه به کار نمی‌رود.\n\n" +
            "۶. استفاده از برنامه به معنای پذیرش این قوانین است.";

        /// <summary>
        /// Only forwards the services to the base view model.
        /// </summary>
        public RulesPageViewModel(GetService getService, PostService postService) : base(getService, postService)
        {
        }
    }
}
