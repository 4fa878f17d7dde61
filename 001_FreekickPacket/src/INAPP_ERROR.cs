/// <summary>
/// SKError-named purchase errors. Values run from 0 to 4, and MAX is the count.
/// </summary>
public enum INAPP_ERROR
{
    SKErrorUnknown = 0,
    SKErrorClientInvalid,   //client is not allowed to issue the request, etc.
    SKErrorPaymentCancelled,        //user canceled the request, etc.
    SKErrorPaymentInvalid,          //purchase identifier was invalid, etc.
    SKErrorPaymentNotAllowed,       //this device is not allowed to make the payment
    
    MAX
}
