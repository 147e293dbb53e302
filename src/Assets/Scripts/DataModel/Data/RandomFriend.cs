/// <summary>
/// Value type holding a name, photo and id, with a ToString that prints the name and id.
/// </summary>
public struct RandomFriend
{
   public string name;
   public string photo;
   public string id;
   public override string ToString()
   {
      return "Name: " + name + " ,id: " + id;
   }
}
