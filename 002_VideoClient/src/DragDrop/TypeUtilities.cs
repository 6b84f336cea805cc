/*
 * Builds a strongly typed List<T> from an untyped sequence, where T is the most derived class all
 * items share. The runtime type of each item is collected and reduced pairwise to a common base
 * class. A list of that type is then created and filled through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VideoClient.DragDrop
{
    public class TypeUtilities
    {
        public static IEnumerable CreateDynamicallyTypedList(IEnumerable source)
        {
            Type targetType = GetCommonBaseClass(source);

            Type genericListType = typeof(List<>).MakeGenericType(targetType);

            var addMethod = genericListType.GetMethod("Add");
            
            var newList =
                genericListType
                    .GetConstructor(Type.EmptyTypes)
                    .Invoke(null);

            foreach (var item in source)
            {
                addMethod.Invoke(newList, new[] { item });
            }

            return (IEnumerable)newList;
        }

        public static Type GetCommonBaseClass(IEnumerable e)
        {
            // Every item must be non-null, since GetType is called on each one.
            var itemTypes = e.Cast<object>().Select((o) => o.GetType()).ToArray();

            return GetCommonBaseClass(itemTypes);
        }

        public static Type GetCommonBaseClass(Type[] types)
        {
            // An empty sequence yields object, so an empty List<object> is built.
            if (types.Length == 0)
                return typeof(object);
    
            var commonType = types[0];

            // Example: [Button, TextBox, Button]. TextBox is not a base of Button, so commonType
            // climbs Button, ButtonBase, ContentControl to Control, which accepts TextBox. Then
            // Button is not a base of Control, but Control already accepts Button, so the result
            // is Control.
            for (int i=1; i < types.Length; i++)
            {
                if (types[i].IsAssignableFrom(commonType))
                    commonType = types[i];
                else
                {
                    // This type either doesn't have the last type as a base class
                    // or it implements a generic interface whose base class doesn't have 
                    // the last type as a base class.
                    while (!commonType.IsAssignableFrom(types[i]))
                        commonType = commonType.BaseType;
                }
            }

            return commonType;
        }
    }
}
