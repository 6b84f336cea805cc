namespace JalmeBex.Utility.Misc.CrossDomainCommClient
{
    /// <summary>
    /// Data model for communication event
    /// </summary>
    public class CommEventArgs
    {

        #region Properties

        /// <summary>
        /// Status code of call
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Payload data of the message
        /// </summary>
        public string EventXml { get; set; }

        #endregion

    }

}
