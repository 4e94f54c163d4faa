using UnityEngine;

namespace IxlaVel.Gaming.Engine.IO
{
    /// <summary>
    /// The game's data folder: the persistent data path with this platform's separators.
    /// </summary>
    public static class File
    {
        public static string DataPath()
        {
            return ReplacePath(Application.persistentDataPath) + "/";
        }

        public static string ReplacePath(string path)
        {
            return path.Replace('\\', '/').Replace('/', System.IO.Path.DirectorySeparatorChar);
        }

        public static string ReadFile(string name)
        {
            return System.IO.File.ReadAllText(DataPath() + name);
        }
    }
}
