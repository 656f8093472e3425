/*
 * Collects key-value pairs for an analytics event keyed by DataType, lets callers chain Add calls,
 * checks that required keys are present, and reads values back either strictly or with a null
 * fallback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Widow.Analytics
{
    public class AnalyticsBuilder
    {
        private Dictionary<DataType, object> data;

        public AnalyticsBuilder()
        {
            data = new Dictionary<DataType, object>();
        }


        public AnalyticsBuilder Add(DataType dataType, object val)
        {
            // Dictionary.Add throws on a duplicate key, so each DataType can be added only once
            // per builder.
            data.Add(dataType, val);
            // Returning this lets calls chain, as in new AnalyticsBuilder().Add(a, x).Add(b, y).
            return this;
        }

        public bool assert(DataType[] typesToAssert)
        {
            // This stops at the first missing key, logs it and returns false. An empty array
            // returns true.
            foreach(DataType type in typesToAssert)
                if (!data.ContainsKey(type))
                {
                    Debug.LogError("Analytics Assertion failed for " + type);
                    return false;
                }
            return true;
        }

        public object this[DataType i]
        {
            get
            {
                // A missing key throws here, so use GetVal when the key may be absent.
                return data[i];
            }
        }

        public object GetVal(DataType dataType)
        {
            if (data.ContainsKey(dataType))
            {
                return data[dataType];
            }
            // A missing key gives null, the same result as a key stored with a null value.
            return null;
        }
    }
}
