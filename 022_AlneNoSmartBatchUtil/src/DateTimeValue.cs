/*
 * Supplies the supported date range, from 1800-01-01 to 2500-12-31, and clamps values into it. One
 * lock guards the lazily set bounds and the clamping.
 */
using System;

namespace AlneNo.SmartBatch.Util
{
  /// <summary>
  /// Summary description for DateTimeValue.
  /// </summary>
  public class DateTimeValue
  {
    private static object typeLockObject = new object();
    private static DateTime dateTimeMinValue;
    private static DateTime dateTimeMaxValue;

    public static DateTime DateTimeMinValue {
      get { 
        lock (typeLockObject) {
          // An unset static DateTime holds DateTime.MinValue, which serves here as the not-yet-set
          // mark.
          if(dateTimeMinValue == DateTime.MinValue) {
            dateTimeMinValue = new DateTime(1800, 1, 1, 0, 0, 0);
          }
          return dateTimeMinValue;
        }
      }
    }
    public static DateTime DateTimeMaxValue {
      get { 
        lock (typeLockObject) {
          if(dateTimeMaxValue == DateTime.MinValue) {
            dateTimeMaxValue = new DateTime(2500, 12, 31, 0, 0, 0);
          }        
          return dateTimeMaxValue; 
        }
      }
    }

    public static DateTime SetDateTime(DateTime dValue) {
      lock (typeLockObject) {
        // For example, 1750-06-01 returns 1800-01-01 00:00:00. The upper clamp is 2500-12-31
        // 11:59:59, which is not the midnight value that DateTimeMaxValue returns.
        if(dValue.CompareTo(new DateTime(1800, 1, 1, 0, 0, 0)) < 0) {
          return new DateTime(1800, 1, 1, 0, 0, 0);
        } else if(dValue.CompareTo(new DateTime(2500, 12, 31, 11, 59, 59)) > 0) {
          return new DateTime(2500, 12, 31, 11, 59, 59);
        }
        return dValue;
      }
    }
  }
}
