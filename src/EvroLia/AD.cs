/*
 * Reads user accounts from Active Directory: the signed-in user, the person accounts of one
 * domain, or those of every domain in the current forest. Results are AdUser objects whose code
 * and name are cut to 20 and 50 characters when read. Domain lookups append to a list the caller
 * supplies, which lets the forest scan collect every domain into a single list. Failures go to
 * ilLIB.ThrowException with a message prefix naming the operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;

namespace EvroLia
{
    public static class AD
    {
        public static AdUser CurrentUser
        {
            get
            {
                try
                {
                    // The domain context is created but unused; UserPrincipal.Current makes the
                    // lookup. Both are released on return.
                    using (PrincipalContext pc = new PrincipalContext(ContextType.Domain))
                    using (UserPrincipal usr = UserPrincipal.Current)
                        return new AdUser() { Code = usr.SamAccountName, Name = usr.Name, Domain = Environment.UserDomainName };
                }
                catch (Exception e)
                {
                    // If ThrowException returns instead of throwing, the getter yields null.
                    ilLIB.ThrowException("Current user exception : " + e.Message); return null;
                }
            }
        }

        /// <summary>
        /// Appends to users and returns that same list, creating a new one when users is null.
        /// </summary>
        public static List<AdUser> GetDomainUsers(string domain, List<AdUser> users)
        {
            SearchResultCollection results = null;
            DirectoryEntry directoryEntry = null;
            DirectorySearcher searcher = null;
            try
            {
                string ldapAddress = "LDAP://" + domain;
                directoryEntry = new DirectoryEntry(ldapAddress);
                searcher = new DirectorySearcher(directoryEntry);
                // An entry must have both objectClass user and objectCategory person.
                searcher.Filter = "(&(objectClass=user)(objectCategory=person))";
                results = searcher.FindAll();

                // Commas on both sides make the check match whole logins only: guest is excluded
                // regardless of case, guest1 is not.
                string excludeUsers = ",Guest,krbtgt,";
                if (users == null) users = new List<AdUser>();
                foreach (SearchResult result in results)
                {
                    // Entries lacking either attribute are skipped; only the first value of each
                    // attribute is used.
                    if (result.Properties.Contains("samaccountname") && result.Properties.Contains("name"))
                    {
                        string login = result.Properties["samaccountname"][0].ToString();
                        string name = result.Properties["name"][0].ToString();
                        if (excludeUsers.IndexOf("," + login + ",", StringComparison.InvariantCultureIgnoreCase) < 0)
                            users.Add(new AdUser() { Code = login, Name = name, Domain = domain });
                    }
                }
            }
            catch (System.InvalidOperationException e)
            {
                ilLIB.ThrowException("Get AD users : Invalid Operation Exception : " + e.Message);
            }
            catch (System.NotSupportedException e)
            {
                ilLIB.ThrowException("Get AD users : Not Supported Exception : " + e.Message);
            }
            finally
            {
                // Runs whether or not the search succeeded; exception types other than the two
                // caught above pass on after this cleanup.
                if (results != null) results.Dispose();
                if (searcher != null) searcher.Dispose();
                if (directoryEntry != null) directoryEntry.Dispose();
            }

            return users;
        }

        public static List<AdUser> GetForestUsers()
        {
            List<AdUser> users = new List<AdUser>();
            try
            {
                Forest forest = Forest.GetCurrentForest();
                DomainCollection domains = forest.Domains;
                // Passes the shared list so the users of all domains accumulate in one list, each
                // tagged with its own domain name.
                foreach (Domain domain in domains)
                    GetDomainUsers(domain.Name, users);
            }
            catch (Exception e)
            {
                ilLIB.ThrowException("Enumerate domains exception : " + e.Message); 
            }

            return users;
        }
    }

    public class AdUser
    {
        private string m_Code = "";
        public string Code { 
            // Only the read is shortened and the full value stays stored, so a 25-character login
            // reads back as its first 20 characters.
            get { if (m_Code.Length > 20) return m_Code.Substring(0, 20); else return m_Code; }
            set { m_Code = value; }
        }

        private string m_Name = "";
        public string Name { 
            get { if (m_Name.Length > 50) return m_Name.Substring(0, 50); else return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Not shortened, unlike Code and Name.
        /// </summary>
        public string Domain { get; set; }
    }
}
