/*
 * The names skip 00005 and 00006, but the underlying values run 0 to 6 in declaration order, so
 * STATE00007 equals 4.
 */
namespace IntranetAlvatec.Models.Api
{
    public enum EstadosOnDemand
    {
        STATE00001,
        STATE00002,
        STATE00003,
        STATE00004,
        STATE00007,
        STATE00008,
        STATE00009
    }
}
