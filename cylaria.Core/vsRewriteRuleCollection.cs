/*
 * Wraps an ArrayList of vsRewriteRule so callers get a typed Add, indexer and Count.
 */
using System.Collections;
using System.Web;

namespace cylaria.Core
{
	/// <summary>
	/// Summary description for vsRewriteRuleCollection.
	/// </summary>
	public class vsRewriteRuleCollection
	{
		private ArrayList list;
		public vsRewriteRuleCollection()
		{
			list=new ArrayList();
		}

		public void Add(vsRewriteRule rule)
		{
			list.Add(rule);
		}

		public vsRewriteRule this[int index]
		{
			get{
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the
				// ArrayList.
				return (vsRewriteRule)(list[index]);
			}
			set{
				list[index]=value;
			}
		}

		public int Count
		{
			get{
				return list.Count;
			}
		}
	}
}
