/*
 * Clamps dates into a fixed window starting at 1800-01-01 and ending on 2500-12-31. It exposes the
 * bounds as properties and provides SetDateTime, which the data classes call in their date
 * setters. Every member locks the same shared object.
 */
using System;

namespace AlneNo.SmartBatch.Data {
	public class DateTimeValue {
		private static object typeLockObject = new object();

		/// <summary>
		/// DateTime.MinValue marks a bound not yet built; the getters replace it on first read,
		/// under the lock.
		/// </summary>
		private static DateTime dateTimeMinValue = DateTime.MinValue;
		private static DateTime dateTimeMaxValue = DateTime.MinValue;
		
		public static DateTime DateTimeMinValue {
			get {
				lock (typeLockObject) {
					if (dateTimeMinValue == DateTime.MinValue) { dateTimeMinValue = new DateTime(1800, 1, 1); }
					return dateTimeMinValue;
				}
			}
		}

		public static DateTime DateTimeMaxValue {
			get {
				lock (typeLockObject) {
					if (dateTimeMaxValue == DateTime.MinValue) { dateTimeMaxValue = new DateTime(2500, 12, 31); }
					return dateTimeMaxValue;
				}
			}
		}

		public static DateTime SetDateTime(DateTime dValue) {
			lock (typeLockObject) {
				// Both bounds are inclusive. For example, 1799-12-31 becomes 1800-01-01,
				// 1800-01-01 passes unchanged, and anything after 2500-12-31 11:59:59 is cut back
				// to that moment.
				if (dValue.CompareTo(new DateTime(1800, 1, 1)) < 0) {
					// it is too small, just set to the minimum
					return new DateTime(1800, 1, 1);
				}
				else if (dValue.CompareTo(new DateTime(2500, 12, 31, 11, 59, 59)) > 0) {
					// it is too big, just set to the maximum
					return new DateTime(2500, 12, 31, 11, 59, 59);
				}
				else {
					return dValue;
				}
			}
		}
	}
}
