/*
 * Four agent kinds; the default value is PcSupportAgent, not GenericAgent.
 */
namespace MyMicroBalance.Function.AiAgent
{
    public enum AiAgentType
    {
        PcSupportAgent,
        FinanceAnalystAgent,
        ExpenseTrackerExpert,
        GenericAgent
    }
}
