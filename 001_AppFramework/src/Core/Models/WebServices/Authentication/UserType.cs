/*
 * The kind of user that a token request and a base address lookup are made for.
 */
namespace AppFramework.Core.Models.WebServices.Authentication;

public enum UserType
{
    Parent,
    Staff,
    Admin
}
