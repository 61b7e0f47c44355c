using System.Globalization;

/// <summary>
/// The current UI language; its two-letter id names the ".lproj" folder of localized textures.
/// </summary>
public class Localization
{
	private static Localization _instance;

	public static Localization Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Localization();
			}
			return _instance;
		}
	}

	public string GetLocaleId()
	{
		return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
	}
}
