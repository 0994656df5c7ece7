/*
 * Points at one property (or field) of a component, by name, so that UI code can read or write it
 * without knowing the component's type: a label's text, an object's visibility flag, a bound value.
 * An unset target reads as null and ignores writes, as an empty slot in a scene does.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace SonicDash.UI
{
    [Serializable]
    public class PropertyReference
    {
        public Component target;
        public string property = string.Empty;

        private const BindingFlags k_flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Whether the reference points at a component's property.
        /// </summary>
        public bool isValid
        {
            get { return target != null && !string.IsNullOrEmpty(property); }
        }

        public object Get()
        {
            if (target == null)
            {
                return null;
            }
            PropertyInfo propertyInfo = target.GetType().GetProperty(property, k_flags);
            if (propertyInfo != null)
            {
                return propertyInfo.GetValue(target, null);
            }
            return target.GetType().GetField(property, k_flags).GetValue(target);
        }

        public void Set(object value)
        {
            if (target == null)
            {
                return;
            }
            PropertyInfo propertyInfo = target.GetType().GetProperty(property, k_flags);
            if (propertyInfo != null)
            {
                propertyInfo.SetValue(target, Convert(value, propertyInfo.PropertyType), null);
                return;
            }
            FieldInfo fieldInfo = target.GetType().GetField(property, k_flags);
            fieldInfo.SetValue(target, Convert(value, fieldInfo.FieldType));
        }

        /// <summary>
        /// The [DefaultPropertyValue] given to the referenced property, or null if it has none.
        /// </summary>
        public object GetDefault()
        {
            if (target == null)
            {
                return null;
            }
            MemberInfo[] members = target.GetType().GetMember(property, k_flags);
            if (members.Length == 0)
            {
                return null;
            }
            DefaultPropertyValueAttribute attribute = (DefaultPropertyValueAttribute)Attribute.GetCustomAttribute(members[0], typeof(DefaultPropertyValueAttribute));
            return attribute != null ? attribute.Value : null;
        }

        // Values shown on a text property are shown as text.
        private static object Convert(object value, Type type)
        {
            if (type == typeof(string) && value != null && !(value is string))
            {
                return value.ToString();
            }
            return value;
        }
    }
}
