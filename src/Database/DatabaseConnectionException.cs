namespace SOLMEREN.Database
{
    using System;

    /// <summary>
    /// Any failure to open the shared connection, with the original failure as the inner exception.
    /// </summary>
    public class DatabaseConnectionException : Exception
    {
        public DatabaseConnectionException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
