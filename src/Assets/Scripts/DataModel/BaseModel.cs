/*
 * Base of named data models; getData returns the collection's entry for an id, or null when the id
 * is absent.
 */
using System.Collections.Generic;

public class BaseModel
{
   public string name;

   public BaseModel(string name)
   {
      this.name = name;
   }

   protected BaseData getData(int id, Dictionary<int, BaseData> collection)
   {
      BaseData data = null;
      collection.TryGetValue(id, out data);
      return data;
   }
}
