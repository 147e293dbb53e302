// what the result popup shows of a finished level
public class ResultData
{
	public bool result;
	public int stars;
	public int goldWon;
	public int currentLevelScore;
}
