/*
 * Static helpers that read, store and remove entries in the ASP.NET application cache reached
 * through HttpContext.Current, so they work only while a request is being handled. Entries use
 * sliding expiration only: each read pushes expiry forward, and an entry is dropped once it goes
 * unread for the timeout.
 */
using System;
using System.Web;
using System.Web.Caching;

namespace cylaria.Core
{
	/// <summary>
	/// Summary description for DataCache.
	/// </summary>
	public class DataCache
	{
		/// <summary>
		/// The constants are minute counts: 1440 is 24 × 60, the month value is 30 × 1440, and the
		/// year value is 365 × 1440.
		/// </summary>
		public const int MINUTES_OF_DAY= 1440;
		public const int MINUTES_OF_MONTH= 43200;
		public const int MINUTES_OF_YEAR= 525600;

		public DataCache() {}
		
		public static object GetCache (string key )
		{
			Cache cache = HttpContext.Current.Cache;
			return cache.Get( key );
		}//End

		public static void SetCache(string key, object val )
		{
			Cache cache = HttpContext.Current.Cache;
			// With the default, an entry unread for one full day expires.
			TimeSpan timePast = TimeSpan.FromMinutes (MINUTES_OF_DAY);
			cache.Insert( key, val, null, Cache.NoAbsoluteExpiration, timePast );
		}//End
        
		public static void SetCache(string key, object val, int slideTimeOut )
		{
			Cache cache = HttpContext.Current.Cache;
			// The timeout is in minutes, so passing MINUTES_OF_MONTH keeps an entry for 30 days
			// after its last read.
			TimeSpan timePast = TimeSpan.FromMinutes (slideTimeOut);
			cache.Insert( key, val, null, Cache.NoAbsoluteExpiration, timePast );
		}//End

		public static void RemoveCache(string key)
		{
			Cache cache = HttpContext.Current.Cache;
			cache.Remove( key );
		}//End
		
		public static void Reset ()
		{
			Cache cache = HttpContext.Current.Cache;
			System.Collections.IDictionaryEnumerator enu = cache.GetEnumerator();
			while( enu.MoveNext() )
				cache.Remove( (string)enu.Key );
		}//End

		public static void ResetPrefix (string prefix )
		{
			Cache cache = HttpContext.Current.Cache;
			System.Collections.IDictionaryEnumerator enu = cache.GetEnumerator();
			while( enu.MoveNext() )
			{
				// Matches the prefix anywhere in the key, not only at its start: "user" removes
				// both "user_1" and "olduser".
				if ( enu.Key.ToString().IndexOf( prefix ) > -1 )
					cache.Remove( (string)enu.Key );
			}//End
		}
	}
}
