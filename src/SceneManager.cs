/// <summary>
/// Remembers the level to open once the loader scene starts.
/// </summary>
public class SceneManager
{
	private static SceneManager _instanse;

	public static SceneManager Instanse
	{
		get
		{
			if (_instanse == null)
			{
				_instanse = new SceneManager();
			}
			return _instanse;
		}
	}

	public string LastLevel;
}
