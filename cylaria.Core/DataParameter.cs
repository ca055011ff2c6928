namespace cylaria.Core
{
	/// <summary>
	/// Summary description for clsDataParameter.
	/// </summary>
	public class DataParameter
	{
		/// <summary>
		/// Holds a name and value pair that DataTransaction turns into a provider parameter.
		/// </summary>
		private object _val;
		private string _paramterName;
		private bool _nText = false;

		/// <summary>
		/// Creates a DataParameter object
		/// </summary>
		public DataParameter ()
		{
		}

		/// <summary>
		/// Creates a DataParameter object with the specified value.
		/// </summary>
		/// <param name="parameterName">parameterName to the parameter.</param>
		/// <param name="val">The value to assign to the parameter object.</param>
		public DataParameter (string parameterName, object val)
		{
			_paramterName = parameterName;
			_val = val;
		}
		/// <summary>
		/// Gets or sets the parameterName of the DataParameter object.
		/// </summary>
		public string ParameterName
		{
			get
			{
				return _paramterName;
			} 
			set
			{
				_paramterName = value;	
			}
		}
		/// <summary>
		/// Gets or sets the value in of the DataParameter object.
		/// </summary>
		public object Value
		{
			get
			{
				return _val;
			} 
			set
			{
				_val = value;	
			}
		}
		/// <summary>
		/// When true, the SQL Server Execute overloads send the value as NText sized by
		/// DataFactory.LengNText, after ToString, so a null value throws there.
		/// </summary>
		public bool NText
		{
			get
			{
				return _nText;
			}
			set
			{
				_nText=value;
			}
		}
	}
}
