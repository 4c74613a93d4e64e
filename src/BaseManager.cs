/// <summary>
/// Base for managers; keeps the GameFacade passed to the constructor for subclasses to use.
/// </summary>
public class BaseManager
{
    protected GameFacade facade;

    protected BaseManager(GameFacade facade)
    {
        this.facade = facade;
    }
}
