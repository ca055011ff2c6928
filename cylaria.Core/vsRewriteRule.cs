/*
 * Holds two settable strings, LookFor and RedirectTo, without any checks or behavior of its own.
 */
namespace cylaria.Core
{
	public class vsRewriteRule
	{
		private string _lookFor;
		private string _redirectTo;

		public vsRewriteRule()
		{
		}

		public string LookFor
		{
			get {return _lookFor;}
			set{_lookFor=value;} 
		}
		public string RedirectTo
		{
			get{return _redirectTo;} 
			set{_redirectTo=value;} 
		}
	}
}
