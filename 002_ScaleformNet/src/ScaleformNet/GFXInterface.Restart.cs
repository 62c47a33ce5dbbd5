namespace ScaleformNet
{
    public partial class GFXInterface
    {
        /// <summary>
        /// Starts the movie over from its first frame, as freshly loaded.
        /// </summary>
        public unsafe void Restart()
        {
            Module1.RestartMovie(pMovie);
        }
    }
}
