/// <summary>
/// Object class that notifies its subscribers when the day ends.
/// </summary>
public class DayEnder : Subject
{

}
