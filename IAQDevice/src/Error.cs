namespace IAQDevice
{
    /// <summary>
    /// The error codes of an error reply that IAQDev.CheckError names; the values are the
    /// IAQMessage ERR_* constants.
    /// </summary>
    public enum Error : byte
    {
        COMMAND_ERROR_INVALID_LENGTH = IAQMessage.ERR_INVALIDLENGTH,
        COMMAND_ERROR_INVALID_LOG_CONTROL = IAQMessage.ERR_BADLOGCONTROL,
        COMMAND_ERROR_LAMP_ISSUE = IAQMessage.ERR_PIDLAMPFAIL
    }
}
