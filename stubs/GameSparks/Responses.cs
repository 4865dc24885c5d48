// Stand-in for GameSparks' response classes (GameSparks.Api.Responses): typed views over the server's answer.
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data) : base(data) { }

        public string UserId => BaseData.GetString("userId");

        public string DisplayName => BaseData.GetString("displayName");

        public bool? NewPlayer => BaseData.GetBoolean("newPlayer");

        public GSData SwitchSummary => BaseData.GetGSData("switchSummary");
    }

    public class RegistrationResponse : GSTypedResponse
    {
        public RegistrationResponse(GSData data) : base(data) { }

        public string UserId => BaseData.GetString("userId");

        public string DisplayName => BaseData.GetString("displayName");
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public AccountDetailsResponse(GSData data) : base(data) { }

        public string UserId => BaseData.GetString("userId");

        public string DisplayName => BaseData.GetString("displayName");
    }

    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data) { }
    }

    public class ListVirtualGoodsResponse : GSTypedResponse
    {
        public ListVirtualGoodsResponse(GSData data) : base(data) { }

        public List<VirtualGood> VirtualGoods => (BaseData.GetGSDataList("virtualGoods") ?? new List<GSData>()).Select(d => new VirtualGood(d)).ToList();

        public class VirtualGood
        {
            private readonly GSData _data;

            public VirtualGood(GSData data)
            {
                _data = data;
            }

            public string ShortCode => _data.GetString("shortCode");

            public string GooglePlayProductId => _data.GetString("googlePlayProductId");

            public long? Currency2Cost => _data.GetLong("currency2Cost");
        }
    }

    public class BuyVirtualGoodResponse : GSTypedResponse
    {
        public BuyVirtualGoodResponse(GSData data) : base(data) { }

        public long? Currency2Added => BaseData.GetLong("currency2Added");
    }

    public class GetUploadUrlResponse : GSTypedResponse
    {
        public GetUploadUrlResponse(GSData data) : base(data) { }

        public string Url => BaseData.GetString("url");
    }

    public class GetUploadedResponse : GSTypedResponse
    {
        public GetUploadedResponse(GSData data) : base(data) { }

        public string Url => BaseData.GetString("url");
    }
}
