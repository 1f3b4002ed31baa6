namespace VallaVia
{
	/// <summary>
	/// Base of VallaVia's own exceptions.
	/// </summary>
	public class RalvolioException : System.Exception
	{
	}

	/// <summary>
	/// Inside VallaVia, an unqualified Exception resolves to this type, not System.Exception.
	/// </summary>
	public class Exception : RalvolioException
	{
	}

	public class GeneralException : Exception
	{
	}

	public class SendRequestException : Exception
	{
	}

	public class ResponseException : Exception
	{
	}
}
