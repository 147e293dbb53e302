/*
 * Holds an AMF3 array as its two parts: an ordered dense list and a string-keyed associative map.
 * Every constructor chains to the parameterless one, so both collections exist before any items
 * are copied in.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Amf
{
    public class Amf3Array
    {
        public Amf3Array()
        {
            this.denseArray = new List<object>();
            this.associativeArray = new Dictionary<string, object>();
        }

        public Amf3Array(IEnumerable<object> denseArray)
            : this()
        {
            this.denseArray.AddRange(denseArray);
        }

        public Amf3Array(IEnumerable denseArray)
            : this()
        {
            // Items of a non-generic sequence are cast one by one to object.
            this.denseArray.AddRange(denseArray.Cast<object>());
        }

        private List<object> denseArray;
        private Dictionary<string, object> associativeArray = new Dictionary<string, object>();

        /// <summary>
        /// These return the backing collections themselves, so edits made through them change this
        /// array.
        /// </summary>
        public IList<object> DenseArray { get { return this.denseArray; } }
        public IDictionary<string, object> AssociativeArray { get { return this.associativeArray; } }
    }
}
