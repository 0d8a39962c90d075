/// <summary>
/// 网络消息处理管理器
/// </summary>
public class WMsgHandleManager : WLogicManager
{

}
