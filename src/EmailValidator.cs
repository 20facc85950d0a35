/*
 * Validates an email address in two passes. The text after the first "@" is converted to its ASCII
 * form with IdnMapping, then the whole string is matched against a pattern for the local part and
 * the domain. The invalid flag carries a conversion failure from DomainMapper back to IsValidEmail
 * and is reset at the start of each call.
 */
using UnityEngine;

using System;
using System.Text.RegularExpressions;
using System.Globalization;

public class EmailValidator
{
    private bool invalid = false;

    public bool IsValidEmail(string strIn)
    {
        invalid = false;
        if (String.IsNullOrEmpty(strIn))
            return false;

        // Use IdnMapping class to convert Unicode domain names.
        strIn = Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper);
        if (invalid)
            return false;

        // Return true if strIn is in valid e-mail format.
        try
        {
            // The domain must be a bracketed four-number address or dot-separated labels ending in
            // a 2 to 24 character label; any exception from matching yields false.
            return Regex.IsMatch(strIn,
                   @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                   @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                   RegexOptions.IgnoreCase);
        }
        catch
        {
            return false;
        }
    }

    private string DomainMapper(Match match)
    {
        // IdnMapping class with default property values.
        IdnMapping idn = new IdnMapping();

        string domainName = match.Groups[2].Value;
        try
        {
            domainName = idn.GetAscii(domainName);
        }
        catch (ArgumentException)
        {
            invalid = true;
        }
        return match.Groups[1].Value + domainName;
    }

}
