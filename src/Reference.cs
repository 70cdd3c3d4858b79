namespace SwiftPrepaid {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class RequestObject {
        public string UserId { get; set; }
        public string Password { get; set; }
        public string ClientId { get; set; }
        public string MainUserName { get; set; }
        public string EndClientId { get; set; }
        public string ClientData1 { get; set; }
        public string ClientData2 { get; set; }
        public string ClientData3 { get; set; }
        public string ClientData4 { get; set; }
        public string ClientData5 { get; set; }
        public string ClientData6 { get; set; }
        public string ClientData7 { get; set; }
        public string ClientData8 { get; set; }
        public string ClientData9 { get; set; }
        public string ClientData10 { get; set; }
        public string LocationId { get; set; }
        public string IssuanceProductId { get; set; }
        public string PromocodeProgramId { get; set; }
        public string Amount { get; set; }
        public string PaymentReferenceId { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class GetStatusRequest : RequestObject {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class GetPromocodeRequest : RequestObject {
        public string DistributionTemplate { get; set; }
        public string EmailMessage { get; set; }
        public string RedemptionMessage { get; set; }
        public string CarrierMessage2 { get; set; }
        public string CarrierMessage3 { get; set; }
        public string ParticipantId { get; set; }
        public Customer Customer { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Customer {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string CountryCode { get; set; }
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Language { get; set; }
        public string PhoneNumber { get; set; }
        public string PostalCode { get; set; }
        public string State { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ResponseObject {
        public string Amount { get; set; }
        public System.DateTime ExpirationDate { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpirationDateSpecified { get; set; }
        public string Promocode { get; set; }
        public string RedemptionLink { get; set; }
        public string RedemptionSite { get; set; }
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public string Status { get; set; }
        public string SwiftErrorReason { get; set; }
        public string TransactionId { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class GetStatusResponse : ResponseObject {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class GetPromocodeResponse : ResponseObject {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetStatusRequest1 {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public GetStatusRequest GetStatusRequest;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetStatusResponse1 {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public GetStatusResponse GetStatusResponse;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPromocodeRequest1 {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public GetPromocodeRequest GetPromocodeRequest;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPromocodeResponse1 {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public GetPromocodeResponse GetPromocodeResponse;
    }
    
    // Operations that the adapter does not call: their messages stay empty.
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCardBalanceRequest1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCardBalanceResponse1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdatePromocodeRequest1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdatePromocodeResponse1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class IssuePromocodeRequest1 {
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class IssuePromocodeResponse1 {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PCService_DefClient : System.ServiceModel.ClientBase<IPCService_Def>, IPCService_Def {
        
        public PCService_DefClient() {
        }
        
        GetCardBalanceResponse1 IPCService_Def.GetCardBalance(GetCardBalanceRequest1 request) {
            return base.Channel.GetCardBalance(request);
        }
        
        GetStatusResponse1 IPCService_Def.GetStatus(GetStatusRequest1 request) {
            return base.Channel.GetStatus(request);
        }
        
        public GetStatusResponse GetStatus(GetStatusRequest GetStatusRequest) {
            GetStatusRequest1 inValue = new GetStatusRequest1();
            inValue.GetStatusRequest = GetStatusRequest;
            GetStatusResponse1 retVal = ((IPCService_Def)(this)).GetStatus(inValue);
            return retVal.GetStatusResponse;
        }
        
        GetPromocodeResponse1 IPCService_Def.GetPromocode(GetPromocodeRequest1 request) {
            return base.Channel.GetPromocode(request);
        }
        
        public GetPromocodeResponse GetPromocode(GetPromocodeRequest GetPromocodeRequest) {
            GetPromocodeRequest1 inValue = new GetPromocodeRequest1();
            inValue.GetPromocodeRequest = GetPromocodeRequest;
            GetPromocodeResponse1 retVal = ((IPCService_Def)(this)).GetPromocode(inValue);
            return retVal.GetPromocodeResponse;
        }
        
        UpdatePromocodeResponse1 IPCService_Def.UpdatePromocode(UpdatePromocodeRequest1 request) {
            return base.Channel.UpdatePromocode(request);
        }
        
        IssuePromocodeResponse1 IPCService_Def.IssuePromocode(IssuePromocodeRequest1 request) {
            return base.Channel.IssuePromocode(request);
        }
    }
}
