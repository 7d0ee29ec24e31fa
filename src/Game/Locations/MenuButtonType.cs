/*
 * Names the buttons a menu can offer: start, settings, authors, sketch and exit.
 */
namespace Game.Locations
{
    public enum MenuButtonType
    {
        Start,
        Settings,
        Authors,
        Sketch,
        Exit
    }
}
