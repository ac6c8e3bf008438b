namespace Dto
{
    /// <summary>
    /// The backend's reply to every API call: Result is the status code the view models branch on,
    /// Data the payload as a JSON string.
    /// </summary>
    public class ResponseViewModel
    {
        public int Result { get; set; }
        public string Data { get; set; }
        public List<MessageViewModel> Errors { get; set; } = new();
        public List<MessageViewModel> Information { get; set; } = new();
        public List<MessageViewModel> Warnings { get; set; } = new();
    }

    public class MessageViewModel
    {
        public string Message { get; set; }
    }
}
