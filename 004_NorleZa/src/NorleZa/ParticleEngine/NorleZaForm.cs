namespace NorleZa.ParticleEngine
{
    /// <summary>
    /// The particle editor's main form as the engine sees it: only its workspace folder is read.
    /// An empty workspace means sprite names are used as they stand (no editor).
    /// </summary>
    public class NorleZaForm
    {
        public string currentWorkspace = "";
    }
}
