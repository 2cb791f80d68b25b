// Stand-in for the ad network SDK's error: a code and a description.

public class IronSourceError
{
	private readonly int m_code;
	private readonly string m_description;

	public IronSourceError(int errorCode, string errorDescription)
	{
		m_code = errorCode;
		m_description = errorDescription;
	}

	public int getErrorCode()
	{
		return m_code;
	}

	public string getDescription()
	{
		return m_description;
	}
}
