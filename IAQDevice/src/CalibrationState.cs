namespace IAQDevice
{
    /// <summary>
    /// The two states a cal data reply carries in its 32-bit value field in place of a
    /// calibration count. They sit just under 0xFFFFFFFF (erased), above any count the detector
    /// gives.
    /// </summary>
    public enum CalibrationState : uint
    {
        CALIBRATION_STATE_LAMP_STRIKE_FAIL = 0xFFFFFFFE,
        CALIBRATION_STATE_IN_BURN_CYCLE = 0xFFFFFFFD
    }
}
