/// <summary>
/// A load waiting in ResourcesManager's queue.
/// </summary>
public class Request
{
    public RequestType mRequestType;
    public string mPath;
    public ResourcesManager.HandleFinishLoadLevel mHandleLevel;
    public ResourceAsyncOperation mResourceAsyncOperation;
    public bool needAsync;
    public bool needAddtive;

    public Request(string path, ResourcesManager.HandleFinishLoadLevel handle, ResourceAsyncOperation operation, bool needAsync, bool needAddtive)
    {
        // The type is read from operation, so operation must not be null, and the request and its
        // operation always start with the same type.
        mRequestType = operation.mRequestType;
        mPath = path;
        mHandleLevel = handle;
        mResourceAsyncOperation = operation;
        this.needAsync = needAsync;
        this.needAddtive = needAddtive;
    }
}
