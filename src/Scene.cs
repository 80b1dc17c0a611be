namespace Zalmera
{
    /// <summary>
    /// The game's scenes: the main menu and the house.
    /// </summary>
    public static class Scene
    {
        public enum Type
        {
            MainMenu,
            House
        }
    }
}
