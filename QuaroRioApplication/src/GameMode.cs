/*
 * Names the two modes a game can run in, NONE and ENDLESS.
 */
namespace QuaroRio.Application
{
    public enum GameMode
    {
        NONE,
        ENDLESS
    }
}
