/*
 * Checks dependency data before the dependency facade adds, updates or deletes it. Every Check
 * method appends to the errors list given to the constructor, which the facade shares, so failures
 * pile up and the caller throws once with all of them. Size and name rules go through
 * ValidateField with a shared message field. The type-specific checks act only on file-watch,
 * file-existence or object-to-object dependencies. CheckFswDuplicate and GeneralCheck read stored
 * dependencies, jobs, steps or operations through other facades.
 */
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Collections;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using msg = AlneNo.SmartBatch.Util.Msg;

namespace AlneNo.SmartBatch.Facade
{
	[System.Serializable]
	public class DependencyValidate : Validate
    {
        /// <summary>
        /// ValidateField writes this by reference on each call, and only its latest value is
        /// appended to errors.
        /// </summary>
        string message;

        public DependencyValidate(SerializationInfo info, 
                StreamingContext context) : base(info, context)
        {
            // Restores the list under the same "errors" key that GetObjectData writes.
            errors = (ArrayList)info.GetValue("errors", typeof(ArrayList));
        }

        public override void GetObjectData(SerializationInfo info, 
                    StreamingContext context)
        {
            info.AddValue("errors", errors);
            base.GetObjectData(info, context);
        }



        /// <summary>
        /// Creates a new <c>Validate</c> instance.
        /// </summary>
        internal DependencyValidate(ArrayList errors)
        {
            this.errors = errors;
        }

		internal void CheckAppName(DependencyData dd)
		{
			if(!ValidateField.CheckSizeAndName(
				dd.AppName, 32, "Application Name", ref message))
				errors.Add(message);
		}

		internal void CheckName(DependencyData dd)
		{
			if(!ValidateField.CheckSizeAndName(
				dd.Name, 32, "Name", ref message))
				errors.Add(message);
		}

		internal void CheckObjectName(DependencyData dd)
		{
			if(!ValidateField.CheckSizeAndName(
				dd.ObjectName, 32, "Object Name", ref message))
				errors.Add(message);
		}

		internal void CheckObjectType(DependencyData dd)
		{
			if(!ValidateField.CheckSizeAndName(
				dd.ObjectType, 32, "Object Type", ref message))
				errors.Add(message);
		}

		internal void CheckDescription(DependencyData dd)
		{
			if(!ValidateField.CheckSizeAndName(
				dd.Description, 64, "Description", ref message))
				errors.Add(message);
		}

		private int CheckFilters(DependencyData dd)
		{
			// Adds DirFilter as Int16 and the four file-event flags as UInt16, where true counts
			// as 1, and callers only compare the sum with zero. Example: with DirFilter converting
			// to 0 and only FileCreated and FileChanged true, the sum is 2.
			return System.Convert.ToInt16(dd.DirFilter) + 
				System.Convert.ToUInt16(dd.FileCreated) +
				System.Convert.ToUInt16(dd.FileDeleted) +
				System.Convert.ToUInt16(dd.FileRenamed) + 
				System.Convert.ToUInt16(dd.FileChanged);
		}

		internal void CheckChangeInDirectoryFields(DependencyData dd)
		{
			if(dd.DependencyType == DependencyTypes.FileWatch)
			{
				// A file watch needs a directory and a filter together, or neither of them. For
				// example, a non-blank DirName with every filter at zero fails with message 1009,
				// and so does a filter with a blank DirName.
				if( (dd.DirName.Trim().Length > 0 && CheckFilters(dd) == 0) ||
					(CheckFilters(dd) != 0 && dd.DirName.Trim().Length == 0))
					errors.Add(msg.GetMsg(1009));
			}
		}

		internal void CheckFileName(DependencyData dd)
		{
			if( dd.DependencyType != DependencyTypes.FileExistence )
				return;

			// The two blocks cannot both fire: the first needs a non-blank FileName and the second
			// needs a blank one, so at most one message 29 is added.
			if( dd.FileName != null && dd.FileName.Trim().Length != 0)
			{
				if( dd.FileAttribute == FileSetting.None ||
					dd.ParamName.Trim().Length == 0)
					errors.Add(msg.GetMsg(29));
			}
			if( dd.FileAttribute != FileSetting.None ||
				dd.Condition != DependencyFileCondition.None ||
				dd.ParamName.Trim().Length != 0)
			{
				if( dd.FileName.Trim().Length == 0)
					errors.Add(msg.GetMsg(29));
			}
		}

		internal void CheckDotNet(DependencyData dd)
		{
			if( dd.DotNetAssembly == null ||
				dd.DotNetMethod == null ||
				dd.DotNetType == null )
				return;

			// All three .NET fields or none of them. For example, assembly "A", method "" and type
			// "T" give a trimmed length above 0 while the method is empty, so message 1010 is
			// added.
			if((dd.DotNetAssembly.Trim().Length + 
				dd.DotNetMethod.Trim().Length + 
				dd.DotNetType.Trim().Length) > 0 )
			{
				if( dd.DotNetAssembly.Trim().Length == 0 || 
					dd.DotNetMethod.Trim().Length == 0 ||
					dd.DotNetType.Trim().Length == 0 )
					errors.Add(msg.GetMsg(1010));
			}
		}

		internal void CheckObjectToObject(DependencyData dd)
		{
			if( dd.DependencyType == DependencyTypes.ObjectToObject )
			{
				if(!ValidateField.CheckSizeAndName(
					dd.CompObjectName, 32, "Completion of Object Name", ref message))
					errors.Add(message);

				if(!ValidateField.CheckSizeAndName(
					dd.CompObjectType, 12, "Completion of Object Type", ref message))
					errors.Add(message);

				if(dd.CompObjectName.Trim() == "<none>")
				{
					errors.Add(msg.GetMsg(1001, "Completion of Object Name"));
					return;
				}
				if(dd.CompObjectType.Trim() == "<none>")
				{
					errors.Add(msg.GetMsg(1011));
					return;
				}

				// The upper-casing makes this comparison ignore case, so ObjectName "load" with
				// CompObjectName "LOAD" and both types equal is treated as the object depending on
				// itself.
				if(dd.ObjectName.Trim().ToUpper() == dd.CompObjectName.Trim().ToUpper() &&
					dd.ObjectType.Trim().ToUpper() == dd.CompObjectType.Trim().ToUpper())
				{
					errors.Add(msg.GetMsg(158));
					return;
				}
			}
		}

		internal void CheckFswDuplicate(DependencyData dd, bool add)
		{
			if( dd.DependencyType != DependencyTypes.FileWatch)
				return;

			Facade.Dependency fswList = new Facade.Dependency();
			SortedList sl = fswList.ObjectList(dd.AppName, dd.ObjectType,
				dd.ObjectName);

			if(add)
			{
				// Adds one message 180 for each existing file-watch entry on the same object, so
				// several matches produce several copies.
				foreach (DictionaryEntry dictionaryEntry in sl)
					if( ((DependencyData)dictionaryEntry.Value).DependencyType == 
						DependencyTypes.FileWatch )//conflict
						errors.Add(msg.GetMsg(180, dd.ObjectType, dd.ObjectName));
			}
			else
			{
				// On update, the stored row with the same name must keep its object name and type;
				// any change adds message 181.
				DependencyData oldDD = 
					(DependencyData)fswList.Item(dd.AppName, dd.Name);

				if( oldDD.ObjectName != dd.ObjectName || 
					oldDD.ObjectType != dd.ObjectType)
					errors.Add(msg.GetMsg(181, dd.ObjectType, dd.ObjectName));
			}
		}

		internal void CheckJobName(DependencyData dd)
		{
			// Compares against exact, case-sensitive names after trimming, so "job" fails with
			// message 1011.
			if( 
				dd.ObjectType.Trim() != "Job" && 
				dd.ObjectType.Trim() != "Step" && 
				dd.ObjectType.Trim() != "Operation"
				)
				errors.Add(msg.GetMsg(1011));
		}

		internal void GeneralCheck(DependencyData dd)
		{
			// Dependency.Validate calls this only when every earlier check passed. At least one of
			// the completion object, file name, directory or assembly must be non-blank.
			if(
				dd.CompObjectName.Trim().Length == 0 &&
				dd.FileName.Trim().Length == 0 &&
				dd.DirName.Trim().Length == 0 &&
				dd.DotNetAssembly.Trim().Length == 0
				)
				errors.Add(msg.GetMsg(1013));

            if (dd.DependencyType == DependencyTypes.FileWatch)
            {
                if (dd.ObjectType == ObjectTypes.Job.ToString())
                {
                    Jobs jobs = new Jobs();
                    JobData sd =
                        (JobData)jobs.Item(dd.AppName, dd.ObjectName);
                    if (sd != null)
                    {
                        if (sd.SchedName == null || sd.SchedName.Trim().Length == 0 || sd.SchedName == "<none>") 
                            return;

                        errors.Add(msg.GetMsg(151, ObjectTypes.Job.ToString(), sd.Name));
                    }
                    return;
                }
                if (dd.ObjectType == ObjectTypes.Step.ToString())
                {
                    Steps steps = new Steps();
                    StepData sd =
                        (StepData)steps.Item(dd.AppName, dd.ObjectName);
                    if (sd != null)
                    {
                        if (sd.SchedName == null || sd.SchedName.Trim().Length == 0 || sd.SchedName == "<none>") 
                            return;

                        errors.Add(msg.GetMsg(151, ObjectTypes.Step.ToString(), sd.Name));
                    }
                    return;
                }
                if (dd.ObjectType == ObjectTypes.Operation.ToString())
                {
                    Operations operations = new Operations();
                    OperationData sd =
                        (OperationData)operations.Item(dd.AppName, dd.ObjectName);
                    if (sd != null)
                    {
                        if (sd.SchedName == null || sd.SchedName.Trim().Length == 0 || sd.SchedName == "<none>")
                            return;

                        errors.Add(msg.GetMsg(151, ObjectTypes.Operation.ToString(), sd.Name));
                    }
                    return;
                }
            }

        }
    }
}
