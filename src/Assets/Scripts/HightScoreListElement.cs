// one row of a level's high-score list: the player or a friend
public class HightScoreListElement
{
	public string name;
	public string photoPath;
	public string fbId;
	public double score;
}
