/*
 * Defines three memberless marker attributes for classes; the DatabaseManager extension classes
 * tag themselves with RequestingData or InformServerWithACK, and AllowMultiple lets one attribute
 * be applied repeatedly.
 */
using System;
using UnityEngine;

namespace APItype
{
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	    public class RequestingData : Attribute
	{
		public RequestingData ()
		{
		}
	}
	
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class InformServerWithACK : Attribute
	{
		public InformServerWithACK ()
		{
		}
	}
	
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class InformServerWithoutACK : Attribute
	{
		public InformServerWithoutACK ()
		{
		}
	}
}
