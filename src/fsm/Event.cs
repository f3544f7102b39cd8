namespace fsm
{
    /// <summary>
    /// 状态机事件，按 id 匹配转换；子类可带参数（如 Stage.ChangeStageState）
    /// </summary>
    public class Event
    {
        // Sent by a FinalState when it is entered. Game events start above 1000 (Stage.EventType).
        public const int FINISHED = 1;

        public int id;

        public Event(int _id)
        {
            id = _id;
        }
    }
}
