namespace EMailIDFarmerNS
{
    using BraviVio;

    class OutputLogger : ILogger
    {
        private string _logString;

        #region ILogger Implementation
            
        /// <summary>
        /// Gets the log stream.
        /// </summary>
        /// <returns></returns>
        public string GetLogStream()
        {
            // Returns null if WriteLog has never been called.
            return this._logString;
        }

        /// <summary>
        /// Writes the log.
        /// </summary>
        /// <param name="logString">The log string.</param>
        public void WriteLog(string logString)
        {
            // Entries are joined with no separator, so callers must add their own line breaks. A
            // null starting value is treated as empty.
            this._logString = this._logString + logString;
        }
        #endregion
    }
}
