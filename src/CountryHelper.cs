using System.Globalization;

/// <summary>
/// The ISO 3166 code of a country given by code or by its English or native name; null when
/// unknown.
/// </summary>
public class CountryHelper
{
	public static string get_country_code(string country)
	{
		if (country.Length == 2) return country.ToUpper();
		foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
		{
			RegionInfo region = new RegionInfo(culture.Name);
			if (region.EnglishName == country || region.NativeName == country) return region.TwoLetterISORegionName;
		}
		return null;
	}
}
