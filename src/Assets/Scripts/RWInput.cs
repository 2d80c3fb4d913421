/*
 * Forwards button and axis queries, by action name, to Rewired's player 0, which is fetched again
 * on every call.
 */
using Rewired;

namespace RW
{
    // Rewired's player 0, read by action name.
    public static class Input
    {
        static Player Player
        {
            get { return ReInput.players.GetPlayer(0); }
        }

        public static bool GetButtonDown(string action)
        {
            return Player.GetButtonDown(action);
        }

        public static bool GetButton(string action)
        {
            return Player.GetButton(action);
        }

        public static float GetAxis(string action)
        {
            return Player.GetAxis(action);
        }
    }
}
