/// <summary>
/// The stock of one item in PlayerItems.
/// </summary>
public class counter
{
	public int count { get; set; }

	public counter(int n)
	{
		count = n;
	}

	public void Add(int n)
	{
		count += n;
	}
}
