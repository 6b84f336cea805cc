using System;
using System.Reflection;

namespace JalmeBex.Utility.Misc {
    /// <summary>
    /// This class is a utility to test the equality, check the value of properties of a object.
    /// It will be of help mainly in unit tests.
    /// </summary>
    public class ObjectCompare {
        /// <summary>
        /// To check if a property given by its name has right value.
        /// </summary>
        public static void Compare<ITEM>(ITEM item1, ITEM item2, string[] properties) {
            //Run specified test(s)
            PropertyInfo myProperty;
            object value1, value2;
            foreach (string s in properties) {
                myProperty = typeof(ITEM).GetProperty(s); //Get property
                value1 = myProperty.GetValue(item1, null);
                value2 = myProperty.GetValue(item2, null);
                if (value1 == null || value2 == null) {
                    if (value1 != value2) {
                        throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Property '{0}' not match '{1}'/'{2}'", s, value1, value2));
                    }
                }
                else if (!value1.Equals(value2)) {
                    throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Property '{0}' not match '{1}'/'{2}'", s, value1, value2));
                }
            }
        }
    }
}
