/*
 * An interval given by two ends a and b in either order. min, max, length and center are derived
 * on every read, so the containment and clamping checks work whether a is below or above b.
 */
using System;
using UnityEngine;
using Object = System.Object;

namespace math {
	public struct Diapason
	{
		public float a;
		public float b;

		public Diapason (float aValue, float bValue)
		{
			a = aValue;
			b = bValue;
		}

		public float min {
			get {
				return a < b ? a : b;
			}
		}

		public float max {
			get {
				return a > b ? a : b;
			}
		}

		public float length {
			get {
				return Mathf.Abs(a - b);
			}
		}

		public float center {
			get {
				return (a + b) * 0.5f;
			}
		}
		
		/// <summary>
		/// Negating both ends mirrors the interval about zero; min and max swap roles, e.g. 2..5
		/// becomes -5..-2.
		/// </summary>
		public void InverseSign() {
			a = -a;
			b = -b;
		}
		
		public bool Contains(float value) {
			return value >= min && value <= max;
		}
		
		public bool ContainsStrict(float value) {
			return value > min && value < max;
		}
		
		public float Clamp(float value) {
			return Mathf.Clamp(value, min, max);
		}
		
		/// <summary>
		/// Clamps the value and reports whether it was at or past an end. A value equal to an end
		/// also returns true: for 0..10, the value 10 returns true and stays 10, while 5 returns
		/// false.
		/// </summary>
		public bool TryClamp(ref float value) {
			if (value <= min) {
				value = min;
				return true;
			}
			
			if (value >= max) {
				value = max;
				return true;
			}
			return false;
		}

        public override string ToString()
        {
			return string.Format("[Diapason: a={0}, b={1}]", a, b);
        }
    }
}
