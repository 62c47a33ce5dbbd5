namespace ScaleformNet
{
    /// <summary>
    /// Keys the game sends to interface movies, with the key codes a movie's script sees.
    /// </summary>
    public enum KeyCode
    {
        Return = 13,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40
    }
}
