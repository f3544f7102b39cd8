// Stand-in for the Pangle ad SDK (ByteDance.Union): the description of the ad asked for.
namespace ByteDance.Union
{
    public enum AdSlotType
    {
        /// <summary>
        /// Only Feed is defined in this stub, while the SDK's AdSlotType also has kinds such as
        /// banner, splash and reward video.
        /// </summary>
        Feed = 5,
    }

    public enum AdOrientation
    {
        Vertical = 1,
    }

    public sealed class AdSlot
    {
        public string CodeId;
        public bool SupportDeepLink;
        public AdSlotType NativeAdType;
        public int AdCount;
        public string UserID;
        public string MediaExtra;
        public AdOrientation Orientation;

        public sealed class Builder
        {
            AdSlot slot = new AdSlot();

            public Builder SetCodeId(string codeId) { slot.CodeId = codeId; return this; }
            public Builder SetSupportDeepLink(bool support) { slot.SupportDeepLink = support; return this; }
            public Builder SetNativeAdType(AdSlotType type) { slot.NativeAdType = type; return this; }
            public Builder SetAdCount(int count) { slot.AdCount = count; return this; }
            public Builder SetUserID(string userID) { slot.UserID = userID; return this; }
            public Builder SetMediaExtra(string extra) { slot.MediaExtra = extra; return this; }
            public Builder SetOrientation(AdOrientation orientation) { slot.Orientation = orientation; return this; }
            public AdSlot Build() { return slot; }
        }
    }
}
