/*
 * Wraps an object and a Type to read and write fields and properties and to call methods by name
 * through reflection, including non-public and static members. Field and Property hand out small
 * indexer objects that route back to the wrapper's get and set methods, so refractor.Field["x"]
 * reads a field and refractor["M"](args) calls a method. Each lookup happens at access time, and a
 * missing member throws an Exception naming the type and member.
 */
using HarmonyLib;
using MelonLoader;
using System;
using System.Reflection;

namespace Competitive
{
    public class Refractor
    {
        /// <summary>
        /// Covers public and non-public, instance and static members declared on the type; without
        /// FlattenHierarchy, static members of base types are not found.
        /// </summary>
        private readonly BindingFlags bindingFlags;

        /// <summary>
        /// May be null when only static members are used; instance members then fail inside the
        /// reflection call.
        /// </summary>
        public readonly object Instance;

        private readonly Type type;
        /// <summary>
        /// A new wrapper is made on every access; it holds no state beyond the reference back to
        /// this object.
        /// </summary>
        public RefractorField Field => new(this);

        public RefractorProperty Property => new(this);

        public Refractor(object instance, Type type) 
        {
            if (type == null) throw new ArgumentNullException("type");
            bindingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            Instance = instance;
            this.type = type;
        }

        public Refractor(object instance, string type)
        {
            if (type == null) throw new ArgumentNullException("type");
            bindingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            Instance = instance;
            // AccessTools.TypeByName returns null when no loaded type matches the name, which is
            // why the check below is needed.
            this.type = AccessTools.TypeByName(type);
            if (this.type == null)
            {
                throw new Exception("Could not get the type " + type + ".");
            }
        }

        public object GetField(string fieldName)
        {
            FieldInfo field = type.GetField(fieldName, bindingFlags);
            if (field == null)
            {
                throw new Exception("Could not get the value of the field " + type.Name + "." + fieldName + ".");
            }
            return field.GetValue(Instance);
        }

        public void SetField(string fieldName, object fieldValue)
        {
            FieldInfo field = type.GetField(fieldName, bindingFlags);
            if (field == null)
            {
                throw new Exception("Could not set the value of the field " + type.Name + "." + fieldName + ".");
            }
            field.SetValue(Instance, fieldValue);
        }

        public object GetProperty(string propertyName)
        {
            PropertyInfo property = type.GetProperty(propertyName, bindingFlags);
            if (property == null)
            {
                throw new Exception("Could not get the value of the property " + type.Name + "." + propertyName + ".");
            }
            // Non-public getters are accepted; a property with no getter at all is reported with
            // the same message as a missing property.
            MethodInfo getMethod = property.GetGetMethod(nonPublic: true);
            if (getMethod == null)
            {
                throw new Exception("Could not get the value of the property " + type.Name + "." + propertyName + ".");
            }
            return getMethod.Invoke(Instance, null);
        }

        public void SetProperty(string propertyName, object propertyValue)
        {
            PropertyInfo property = type.GetProperty(propertyName, bindingFlags);
            if (property == null)
            {
                throw new Exception("Could not set the value of the property " + type.Name + "." + propertyName + ".");
            }
            MethodInfo setMethod = property.GetSetMethod(nonPublic: true);
            if (setMethod == null)
            {
                throw new Exception("Could not set the value of the property " + type.Name + "." + propertyName + ".");
            }
            setMethod.Invoke(Instance, new object[1] { propertyValue });
        }

        public Func<object[], object> GetMethod(string methodName)
        {
            // Type.GetMethod throws AmbiguousMatchException when the name is overloaded, so only
            // uniquely named methods can be used.
            MethodInfo method = type.GetMethod(methodName, bindingFlags);
            if (method == null)
            {
                throw new Exception("Could not invoke the method " + type.Name + "." + methodName + ".");
            }
            // The MethodInfo is looked up once and captured; static methods are invoked with a
            // null target, so Instance is ignored for them.
            return delegate (object[] arguments) 
            { 
                return method.IsStatic ? method.Invoke(null, arguments) : method.Invoke(Instance, arguments);
            };
        }

        /// <summary>
        /// Each use repeats the lookup, so keeping the delegate from GetMethod avoids repeated
        /// reflection.
        /// </summary>
        public Func<object[], object> this[string methodName] => GetMethod(methodName);

        public class RefractorField
        {
            private readonly Refractor refractor;

            public object this[string fieldName]
            {
                get => refractor.GetField(fieldName);
                set => refractor.SetField(fieldName, value);
            }

            public RefractorField(Refractor refractor)
                => this.refractor = refractor;
        }

        public class RefractorProperty
        {
            private readonly Refractor refractor;

            public object this[string propertyName]
            {
                get => refractor.GetProperty(propertyName);
                set => refractor.SetProperty(propertyName, value);
            }

            public RefractorProperty(Refractor refractor) 
                => this.refractor = refractor;
        }
    }
}
