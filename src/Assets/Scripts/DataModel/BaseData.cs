/*
 * Base for the AMF-backed data classes. FillData checks the runtime type of the payload and hands
 * it to the matching fillData overload, which subclasses override to copy their fields. Both
 * overloads are empty here, so a subclass that overrides only one of them ignores a payload of the
 * other kind. Clone and valid are helpers for subclasses.
 */
using System;
using System.Reflection;
using Amf;
public class BaseData
{
   public BaseData() { }


   /// <summary>
   /// Any payload that is neither an Amf3Array nor an Amf3Object, null included, ends in the
   /// exception below.
   /// </summary>
   public virtual void FillData(object data)
   {
      if (data is Amf3Array)
      {
         fillData((Amf3Array)data);
      }
      else if (data is Amf3Object)
      {
         fillData((Amf3Object)data);
      }
      else
      {
         throw new Exception("Wrong data type");
      }
   }

   protected virtual void fillData(Amf3Array data)
   {
   }
   protected virtual void fillData(Amf3Object data)
   {
   }

   public void setProperty(string name, object property)
   {
      MemberInfo[] _mInfo = this.GetType().GetMember(name);
   }
   /// <summary>
   /// MemberwiseClone makes a shallow copy, so lists and other reference fields stay shared with
   /// the original.
   /// </summary>
   public BaseData Clone()
   {
      return (BaseData)base.MemberwiseClone();
   }

   /// <summary>
   /// Returns default(T) in place of a null value and otherwise returns the value itself.
   /// </summary>
   protected T valid<T>(T value)
   {
      if (value == null)
      {
         return default(T);
      }
      return value;
   }


}
