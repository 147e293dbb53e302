/*
 * Looks up API settings by key. The loaded table takes precedence,
 * BubbleConsts.API_CONFIG_DEFAULTS is the fallback, and an unknown key gives an empty string.
 * Every result has http: rewritten to https:.
 */
using System;
using System.Collections;
using UnityEngine;
using com.norsalin.utils;


public class BubbleApiConfig {
	private Hashtable _data;
	
	public BubbleApiConfig () {
		_data = new Hashtable();
	}
	
	public Hashtable Data {
		set {
			_data = value;
		}
	}
	
	public string GetConfigValue(string key) {
		string value = string.Empty;
		
		if (_data.ContainsKey(key)) {
			value = (string) _data[key];
		} else {
			if (BubbleConsts.API_CONFIG_DEFAULTS.ContainsKey(key)) {
			value = BubbleConsts.API_CONFIG_DEFAULTS[key];
			}
		} 
		value = value.Replace("http:", "https:");
		return value;
	}
}
