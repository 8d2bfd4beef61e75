// Stand-in for the AjaxControlToolkit library (not served by the package registry here): only the
// members this project's controls use. A control's client type and script come from its
// ClientScriptResource attribute; its [ExtenderControlProperty] properties become properties of
// the client component and its non-empty [ExtenderControlEvent] properties name event handlers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web.UI;

namespace AjaxControlToolkit
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ClientScriptResourceAttribute : Attribute
    {
        public ClientScriptResourceAttribute(string componentType, string resourcePath)
        {
            ComponentType = componentType;
            ResourcePath = resourcePath;
        }

        public string ComponentType { get; private set; }

        public string ResourcePath { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ExtenderControlPropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ExtenderControlEventAttribute : Attribute
    {
        public ExtenderControlEventAttribute() : this(true)
        {
        }

        public ExtenderControlEventAttribute(bool isScriptEvent)
        {
            IsScriptEvent = isScriptEvent;
        }

        public bool IsScriptEvent { get; private set; }
    }

    internal static class ScriptComponents
    {
        internal static ClientScriptResourceAttribute Resource(Type type)
        {
            return (ClientScriptResourceAttribute)Attribute.GetCustomAttribute(type, typeof(ClientScriptResourceAttribute), true);
        }

        internal static void Describe(object control, ScriptComponentDescriptor descriptor)
        {
            foreach (PropertyInfo property in control.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (Attribute.IsDefined(property, typeof(ExtenderControlPropertyAttribute), true))
                {
                    // Each marked property goes to the client under its .NET property name. The
                    // toolkit's own builder also reads ClientPropertyName attributes to rename
                    // properties, which this stub ignores.
                    descriptor.AddProperty(property.Name, property.GetValue(control, null));
                }
                else if (Attribute.IsDefined(property, typeof(ExtenderControlEventAttribute), true))
                {
                    string handler = property.GetValue(control, null) as string;
                    if (!string.IsNullOrEmpty(handler))
                    {
                        descriptor.AddEvent(property.Name, handler);
                    }
                }
            }
        }

        internal static IEnumerable<ScriptReference> References(Type type)
        {
            ClientScriptResourceAttribute resource = Resource(type);
            if (resource != null)
            {
                // Only the control's own script resource is referenced. The toolkit also adds the
                // scripts named by RequiredScript attributes, together with their dependencies,
                // which this stub does not do.
                yield return new ScriptReference(resource.ResourcePath, type.Assembly.FullName);
            }
        }
    }

    public abstract class ScriptControlBase : ScriptControl
    {
        private readonly HtmlTextWriterTag _tag;

        protected ScriptControlBase(HtmlTextWriterTag tag)
        {
            _tag = tag;
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return _tag; }
        }

        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            ScriptControlDescriptor descriptor = new ScriptControlDescriptor(ScriptComponents.Resource(GetType()).ComponentType, ClientID);
            ScriptComponents.Describe(this, descriptor);
            yield return descriptor;
        }

        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            return ScriptComponents.References(GetType());
        }
    }

    public abstract class ExtenderControlBase : ExtenderControl
    {
        private string _behaviorID;

        /// <summary>The client id of the behavior; the extender's ClientID unless one is set.</summary>
        public string BehaviorID
        {
            get { return string.IsNullOrEmpty(_behaviorID) ? ClientID : _behaviorID; }
            set { _behaviorID = value; }
        }

        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors(Control targetControl)
        {
            ScriptBehaviorDescriptor descriptor = new ScriptBehaviorDescriptor(ScriptComponents.Resource(GetType()).ComponentType, targetControl.ClientID);
            descriptor.ID = BehaviorID;
            ScriptComponents.Describe(this, descriptor);
            yield return descriptor;
        }

        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            return ScriptComponents.References(GetType());
        }
    }
}
