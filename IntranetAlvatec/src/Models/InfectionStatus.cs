/*
 * Health states in declaration order: Healthy is 0, Exposed 1 and Infected 2.
 */
namespace IntranetAlvatec.Models
{
    public enum InfectionStatus
    {
        Healthy,
        Exposed,
        Infected
    }
}
