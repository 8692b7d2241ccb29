/// <summary>
/// Kind of pending request.
/// </summary>
public enum RequestType
{
    LOADSCENE, //场景加载中
}
