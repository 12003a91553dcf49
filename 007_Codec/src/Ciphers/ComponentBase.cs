/*
 * Abstract base that holds shared component state and default behaviour. Clone makes a shallow
 * memberwise copy. Equals and GetHashCode keep the base object's reference identity. GetLabel
 * returns null and Assign does nothing unless a subclass overrides them.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ciphers {
	internal abstract class ComponentBase : RuntimeSettings, ICloneable {
		
		internal bool IsHidden;
		
		
		internal string Title;
		

		internal string Description;
		

		internal string Path;
		
		
		internal int Depth;

		
		internal bool IsEnabled;
		
		
		internal bool IsDirty;
		
		
		internal ControlChecker Owner;
		
		
		internal bool IsExpanded;

		

		public virtual object Clone() {
			// The copy is shallow, so reference fields such as Owner point to the same objects in
			// the original and the clone.
			object result = base.MemberwiseClone();
			return result;
		}

		public override bool Equals(object obj) {
			bool cycleMark = base.Equals(obj);
			return cycleMark;
		}


		public override int GetHashCode() {
			int result;
			result = base.GetHashCode();
			return result;
		}
				

		public virtual string GetLabel() {
			IEnumerable<char> result = null;
			return result as string;
		}


		public virtual void Assign(ComponentBase tmpl) {}
		
	}
}
