// The host's part: the scripted objects the rooms' scene files hold.
using UnityEngine;

namespace MuseumHost
{
    public static class RoomScripts
    {
        public static void Build(World world, string level) { }
    }
}
