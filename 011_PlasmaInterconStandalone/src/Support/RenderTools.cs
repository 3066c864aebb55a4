using System;
using System.Collections.Generic;
using System.Windows;

namespace PlasmaInterconStandalone
{
    // Makes drawing tools (pens, clip geometries) from a key through a registered factory and
    // keeps each one, so equal keys share one frozen tool.
    public class RenderTools
    {
        readonly Dictionary<Type, Func<object, object>> factories = new Dictionary<Type, Func<object, object>>();
        readonly Dictionary<object, object> made = new Dictionary<object, object>();

        public void RegisterTool<TKey, TTool>(Func<TKey, TTool> factory) => factories[typeof(TKey)] = key => factory((TKey)key);

        public TTool GetTool<TTool>(object key)
        {
            if (!made.TryGetValue(key, out object tool))
            {
                tool = factories[key.GetType()](key);
                if (tool is Freezable f && f.CanFreeze) f.Freeze();
                made[key] = tool;
            }
            return (TTool)tool;
        }
    }
}
