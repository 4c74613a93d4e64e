/*
 * Base component for network handlers: Start registers the object with GameFacade under
 * requestCode, OnDestroy removes it, responses arrive through OnHandleResponse, and sends go
 * through the facade.
 */
using UnityEngine;

public class BaseRequest : MonoBehaviour
{
    protected ActionCode actionCode;
    protected RequestCode requestCode;
    protected GameFacade _gameFacade;
    protected GameFacade gameFacade
    {
        get
        {
            if (_gameFacade == null)
            {
                _gameFacade = GameFacade.Instances;
            }
            return _gameFacade;
        }
    }

    public virtual void Start()
    {
        gameFacade.AddRequest(requestCode, this);
    }

    public virtual void OnDestroy()
    {
        gameFacade.RemoveRequest(requestCode);
    }

    public virtual void OnHandleResponse(RequestCode requestCode, ActionCode actionCode, byte[] data)
    {
    }
    public virtual void SendRequest(RequestCode requestCode, ActionCode actionCode, byte[] data)
    {
        // Uses the backing field, which is filled the first time the gameFacade property is read,
        // as Start does.
        _gameFacade.SendRequest(requestCode, actionCode, data);
    }

}
