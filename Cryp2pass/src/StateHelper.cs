/*
 * Reads typed values from a string-keyed state dictionary, returning the caller's default when a
 * value is absent or of another type.
 */
using System;
using System.Collections.Generic;

namespace Cryp2pass
{
    public class StateHelper
    {
        private IDictionary<string, object> state;

        public StateHelper(IDictionary<string, object> state)
        {
            if (state == null)
                throw new ArgumentNullException("state");

            this.state = state;
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            object value;
            if (state.TryGetValue(key, out value))
            {
                // A stored null fails this test, so null yields the default.
                if (value is T)
                    return (T)value;
            }

            return defaultValue;
        }
    }
}
