/*
 * Reads the EnumDescriptionAttribute placed on an enum member and orders enum values by that
 * description text, with the private comparer calling GetAttributes on each side.
 */
using System;
using System.Collections;

public class EnumDescription
{
	public static EnumDescriptionAttribute GetAttributes(Enum e)
	{
		// The field is found by the name ToString gives the value; GetCustomAttribute returns null
		// when that field has no description.
		return (EnumDescriptionAttribute) Attribute.GetCustomAttribute(e.GetType().GetField(e.ToString()), typeof(EnumDescriptionAttribute));
	}

	private class EnumDescriptionCompare : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			Enum a = (Enum) x;
			Enum b = (Enum) y;

			var attribA = GetAttributes(a);
			var attribB = GetAttributes(b);

			// Orders by a culture-sensitive comparison of the two description strings.
			return attribA.Description.CompareTo(attribB.Description);
		}
	}
}

[AttributeUsage(AttributeTargets.Field)]
public class EnumDescriptionAttribute : Attribute
{
	private readonly string _description = string.Empty;

	public EnumDescriptionAttribute(string description)
	{
		_description = description;
	}

	public string Description
	{
		get { return _description; }
	}

}
