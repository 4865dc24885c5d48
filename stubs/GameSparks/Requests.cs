// Stand-in for GameSparks' request classes (GameSparks.Api.Requests): each names its kind and the attributes it sends.
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest")
        {
            Set("deviceId", UnityEngine.SystemInfo.deviceUniqueIdentifier);
        }

        public DeviceAuthenticationRequest SetDisplayName(string displayName) => Set("displayName", displayName);
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest() : base("AuthenticationRequest") { }

        public AuthenticationRequest SetUserName(string userName) => Set("userName", userName);

        public AuthenticationRequest SetPassword(string password) => Set("password", password);
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest() : base("RegistrationRequest") { }

        public RegistrationRequest SetDisplayName(string displayName) => Set("displayName", displayName);

        public RegistrationRequest SetUserName(string userName) => Set("userName", userName);

        public RegistrationRequest SetPassword(string password) => Set("password", password);
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest() : base("FacebookConnectRequest") { }

        public FacebookConnectRequest SetAccessToken(string accessToken) => Set("accessToken", accessToken);

        public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) => Set("doNotLinkToCurrentPlayer", value);

        public FacebookConnectRequest SetSwitchIfPossible(bool value) => Set("switchIfPossible", value);

        public FacebookConnectRequest SetSyncDisplayName(bool value) => Set("syncDisplayName", value);
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base("AccountDetailsRequest") { }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest() : base("LogEventRequest") { }

        public LogEventRequest SetEventKey(string eventKey) => Set("eventKey", eventKey);

        public LogEventRequest SetEventAttribute(string key, string value) => Set(key, value);

        public LogEventRequest SetEventAttribute(string key, long value) => Set(key, value);

        public LogEventRequest SetEventAttribute(string key, GSData value) => Set(key, value);
    }

    public class ListVirtualGoodsRequest : GSTypedRequest<ListVirtualGoodsRequest, ListVirtualGoodsResponse>
    {
        public ListVirtualGoodsRequest() : base("ListVirtualGoodsRequest") { }
    }

    public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
    {
        public GooglePlayBuyGoodsRequest() : base("GooglePlayBuyGoodsRequest") { }

        public GooglePlayBuyGoodsRequest SetSignedData(string signedData) => Set("signedData", signedData);

        public GooglePlayBuyGoodsRequest SetSignature(string signature) => Set("signature", signature);
    }

    public class GetUploadUrlRequest : GSTypedRequest<GetUploadUrlRequest, GetUploadUrlResponse>
    {
        public GetUploadUrlRequest() : base("GetUploadUrlRequest") { }

        public GetUploadUrlRequest SetUploadData(GSRequestData uploadData) => Set("uploadData", uploadData);
    }

    public class GetUploadedRequest : GSTypedRequest<GetUploadedRequest, GetUploadedResponse>
    {
        public GetUploadedRequest() : base("GetUploadedRequest") { }

        public GetUploadedRequest SetUploadId(string uploadId) => Set("uploadId", uploadId);
    }
}
