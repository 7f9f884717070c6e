/*
 * Lets a string property declare a maximum length, which AttributeHelper enforces by reading the
 * attribute through reflection and cutting longer values.
 */
using System;
using System.Reflection;

namespace TranssmartV2.Shared
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class TruncateStringAttribute : Attribute
	{
		public int MaxLength { get; }
		public TruncateStringAttribute(int maxLength)
		{
			MaxLength = maxLength;
		}
	}
	public static class AttributeHelper
	{
		public static string ApplyTruncateStringAttribute(object obj, string propertyName, string value)
		{
			// Check for the TruncateStringAttribute on the property.
			var truncateAttr = obj.GetType().GetProperty(propertyName)
				.GetCustomAttribute<TruncateStringAttribute>();

			// A missing attribute, a MaxLength of zero or less, or a null value returns the input
			// as is; with MaxLength 5, "abcdefg" becomes "abcde".
			if (truncateAttr != null && truncateAttr.MaxLength > 0 && value != null)
			{
				if (value.Length > truncateAttr.MaxLength)
				{
					return value.Substring(0, truncateAttr.MaxLength);
				}
			}
			return value;
		}
	}
}
