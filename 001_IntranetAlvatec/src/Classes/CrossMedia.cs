namespace IntranetAlvatec.Classes
{
}
