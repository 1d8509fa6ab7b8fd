/// <summary>
/// Two objects of which one is active; the first until told otherwise.
/// </summary>
public class Switch<T> where T : new()
{
    private T first = new T();
    private T second = new T();
    private bool firstActive = true;

    public T GetFirst()
    {
        return first;
    }

    public T GetSecond()
    {
        return second;
    }

    public T GetActive()
    {
        return firstActive ? first : second;
    }

    public T GetInactive()
    {
        return firstActive ? second : first;
    }

    public void SetFirstActive()
    {
        firstActive = true;
    }

    public void SetSecondActive()
    {
        firstActive = false;
    }
}
