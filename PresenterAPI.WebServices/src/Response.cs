namespace PresenterAPI.WebServices
{
    /// <summary>
    /// A reply of the server.
    /// </summary>
    public class Response
    {
        /// <summary>
        /// The status of the reply; 0 means the server refused the request.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// The parsed data of the reply; null when the status is 0.
        /// </summary>
        public object Data { get; set; }
    }
}
