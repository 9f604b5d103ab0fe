public static class StandardFunctions
{
    // Maps a 0..1 value into min..max; for example 0.7 over 0 to 20 gives 14.
    public static float DNormalizeValue(float value, float min, float max)
    {
        return min + value * (max - min);
    }
}
