/*
 * An event built on BaseEvent whose payload, AIFaceEventArgs, carries three boolean flags and one
 * AIFaceOperateType value.
 */
namespace PeltaLin.Domain.Events
{
    public class AIFaceEvent : BaseEvent<Events.AIFaceEventArgs>
    {
    }

    public class AIFaceEventArgs
    {

        public bool IsOpenRightCustomer { get; set; }

        public bool IsDetectFace { get; set; }

        public bool IsOpenServiceLog { get; set; }

        public AIFaceOperateType AIFaceOperateType { get; set; }

    }
}
