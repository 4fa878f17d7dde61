/*
 * A list item that also carries a country code string.
 */
using UnityEngine;

public class CountryUIListItem : UIListItem {
	public string _countryCode;
}
