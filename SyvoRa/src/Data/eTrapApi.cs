/*
 * Lists API trap codes as explicit integers starting at 600001, so each name maps to a fixed
 * number rather than to its position in the list.
 */
namespace SyvoRa.Data
{
    public enum eTrapApi
    {
        General = 600001,
        DB_Connectivity = 600002,
        AddChatTags = 600003,
        GetAgents = 600004,
        UpdatechatStatus = 600005,
        GetChatIdByConvid = 600006,
        GetChatDetails = 600007,
        GetChatInfo = 600007,
        CheckCustomerInfo = 600008,
        GetLivechatSettings = 600009,
        GetWidgetTimezone = 600010,
        GetLcOooMsg = 600011,
        UpdateNameOrEmail = 600012,
        UpdateSurveyData = 600013
    }
}
