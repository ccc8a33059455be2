/*
 * Result of a password change; it carries no fields.
 */
namespace RALTAVIO.Object.ModifyUserInfo
{
    using System;

    public class Result
    {
    }
}
