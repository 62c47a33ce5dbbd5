namespace DrateLin.Engine
{
    public class LevelContainer
    {
    }
}
