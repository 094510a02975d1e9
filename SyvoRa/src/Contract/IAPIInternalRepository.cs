/*
 * Declares the livechat widget, survey and forget-customer operations. Results come back as model
 * objects, a DataTable, a string, or numeric codes in the return value and in out or ref
 * parameters.
 */
using System.Collections.Generic;
using System.Data;
using SyvoRa.Model;

namespace SyvoRa.Contract
{
    public interface IAPIInternalRepository
    {
        /// <summary>
        /// The defaults fill in the id type, queue state and creator when a caller gives only the
        /// group and the two ids.
        /// </summary>
        int AddForgetCustomerRequest(int groupId, string customerId, string actualCustId, CustomerIdType customerIdType = CustomerIdType.EmailId, QueueStatus queueStatus = QueueStatus.Queued, string createdByUserId = "SYSTEM");

        LivechatSettings GetLivechatSettings(string serviceKey, string host, string reqIPAddress, out int outVal);

        SurveyFieldData UpdateSurveyData(string browserThumbprint, string threadId, string socialId, List<SurveyFieldData> fieldsData);

        string GetWidgetTimezone(string appId);

        DataTable GetLcOooMsg(string serviceKey, int day, string userTime, string host, ref int iRes);
    }
}
