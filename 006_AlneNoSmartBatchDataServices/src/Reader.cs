/**************************************************************/
using System;
using System.Data;
using System.Data.OleDb;
using AlneNo.SmartBatch.Data;

/**************************************************************/
namespace AlneNo.SmartBatch.DataServices {
/**************************************************************/
public abstract class Reader {

   #region Encode - Decode

   /// <summary>
   /// Each SetField overload is picked by the static type of its first argument, whose value is
   /// otherwise ignored; a DBNull column yields that type's fallback, here an empty string.
   /// </summary>
   protected static string SetField(string field, object dbField) {

      if (dbField != DBNull.Value) {
         return Convert.ToString(dbField); }
      return "";
   }

   /**************************************************************/
   protected static int SetField(int field, object dbField) {

      if (dbField != DBNull.Value) {
         return Convert.ToInt32(dbField); }
      return 0;
   }

   /**************************************************************/
   protected static long SetField(long field, object dbField) {

      if (dbField != DBNull.Value) {
         return Convert.ToInt64(dbField); }
      return 0;
   }

   /**************************************************************/
   protected static bool SetField(bool field, object dbField) {

      if (dbField != DBNull.Value) {
         return Convert.ToBoolean(dbField); }
      return false;
   }

   /**************************************************************/
   protected static DateTime SetField(DateTime field, object dbField) {

      if (dbField != DBNull.Value) {
         // A non-null value is unboxed directly, so the column must hold a DateTime; DBNull maps
         // to ScheduleData.LowDate.
         return (DateTime)(dbField); }
      return ScheduleData.LowDate;
   }

   /**************************************************************/
   protected static TimeSpan SetField(TimeSpan field, object dbField) {

      // The stored integer is read as ticks (100 ns each); for example, 10000000 gives one second.
      if (dbField != DBNull.Value) {
         return new TimeSpan(Convert.ToInt64(dbField)); }
      return new TimeSpan(0);
   }

   /**************************************************************/
   protected static Guid SetField(Guid field, object dbField) {

         // The string check runs before the DBNull check so text columns are parsed; new
         // Guid(string) throws FormatException on malformed text.
         if (dbField is string) {

               return new Guid((string)dbField);
         }

         if (dbField != DBNull.Value) {

         return (Guid)dbField;
      }

      // DBNull yields a freshly generated Guid, so two reads of the same null column return
      // different values.
      return System.Guid.NewGuid(); // Generate new guid.
   }

   #endregion

   #region Check to make sure fields returned by a query are supported

   /// <summary>
   /// Returns false both when the column is missing (the indexer throws and the exception is
   /// caught) and when it holds DBNull, so callers cannot tell those cases apart.
   /// </summary>
   protected static bool ResultHasField(DataRow dr, string fieldName) {

      try {

         if (dr[fieldName] != System.DBNull.Value) {

            return true; }

      } catch (System.Exception) {

         // field not found....
      }

      return false;
   }


   #endregion
}
}
