namespace SlightlyFasterInteractables
{
    // Called from Awake when Testing / Private is "RipOff". No file of the plug-in says what it
    // does, so it does nothing.
    public static class QuataliaRipOff
    {
        public static void RipOffAwake()
        {
        }
    }
}
