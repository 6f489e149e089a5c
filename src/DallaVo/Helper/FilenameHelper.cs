using DallaVo.Helper;
using DallaVo.Io.Path;

namespace DallaVo.Helper
{

	public static class FilenameHelper
	{
		public static string												GetFileUrl(SystemPath path)
		{
			string[] components													= path.Split();
			string url															= "file://";

			foreach( string component in components )
			{
				if( string.IsNullOrEmpty(component) )
				{
					continue;
				}

				// EscapeURL writes spaces as '+'; rewriting them to %20 keeps them as spaces in
				// the URL.
				url																= url + "/" + UnityEngine.WWW.EscapeURL(component).Replace("+", "%20");
			}

			return url;
		}
	}

}
