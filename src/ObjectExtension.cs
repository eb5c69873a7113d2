using System.Reflection;

/// <summary>
/// <para> A helper class that allows someone to reach in and grab a property from a class without </para>
/// @name: ObjectExtension
/// </summary>
public static class ObjectExtension
{
    /// <summary>
    /// <para> Extension method that allows a developer to reach into a class and query for a
    /// specific property using a string name. To access a property chained into a level deeper
    /// use character '.' to divide the different levels. </para>
    /// @name: GetPropertyValue
    /// @param: name: the name of the property we are looking for
    /// @return: the property requested
    /// </summary>
    public static object GetPropertyValue(this object obj, string name)
    {
        // Each segment of "A.B" is read from the value the previous segment returned; only public
        // instance properties are found, not fields.
        foreach (var part in name.Split('.'))
        {
            // A null value at any level, or a name that does not exist, ends the walk with null
            // instead of throwing.
            if (obj == null) { return null; }

            var type = obj.GetType();
            var info = type.GetProperty(part);
            if (info == null) { return null; }

            obj = info.GetValue(obj, null);
        }
        return obj;
    }
}
