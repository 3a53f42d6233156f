/*
 * A singleton whose only state is a flag set by UserDataSetup and never cleared here; the level,
 * event and purchase tracking methods have empty bodies, so calling them has no effect.
 */
using UnityEngine;
using System;

public class TapjoyController : Singleton<TapjoyController>
{
	bool _isUserDataSetup = false;
	
	public bool isUserDataSetup
	{
		get
		{
			return _isUserDataSetup;
		}
	}
	
	public void UserDataSetup()
	{
		_isUserDataSetup = true;
	}
	
	public void UpdateUserLevel(int level)
	{
	}
	
	/// <summary>
	/// The overloads differ only in how many category, parameter and value arguments they accept.
	/// </summary>
	public void TrackEvent(string name, Int64 value = 0)
	{
	}

	public void TrackEvent(string category, string name, Int64 value = 0)
	{
	}
	
	public void TrackEvent(string category, string name, string parameter1, string parameter2 = null, Int64 value = 0)
	{
	}
	
    public void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, Int64 value1, string value2Name = null, Int64 value2 = 0, string value3Name = null, Int64 value3 = 0)
	{
	}

	public void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId = null)
	{
	}
}
