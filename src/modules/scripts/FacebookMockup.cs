/*
 * Static Facebook calls that all do nothing: isSessionValid always returns false, getAccessToken
 * returns an empty string, and the rest have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

	public class FacebookMockup {
		public static void init(){
		}
		
		public static bool isSessionValid(){
			return false;
		}
		
		public static void login(){
			
		}
		public static void logout(){
			
		}
		
		public static string getAccessToken(){
			return"";
		}
		
		public static void showDialog(string method,System.Collections.Generic.Dictionary<string, string> data){
			
		}
		public static void graphRequest(string path, string method, System.Collections.Generic.Dictionary<string, string> parameters){
			
		}
		
	}
