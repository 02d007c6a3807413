// The host's part: what the rooms' scene files hold (floors, doors, artworks).
using UnityEngine;

namespace MuseumHost
{
    public static class Rooms
    {
        public static void Build(World world, string level) { }
    }
}
