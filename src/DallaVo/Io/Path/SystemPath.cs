namespace DallaVo.Io.Path
{
    /// <summary>
    /// A file system path.
    /// </summary>
    public class SystemPath
    {
        private readonly string path;

        public SystemPath(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The path's components, split at both kinds of separator.
        /// </summary>
        public string[] Split()
        {
            return path.Split('/', '\\');
        }
    }
}
