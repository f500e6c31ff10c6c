using System;
using EvroLia;
using Xunit;

namespace XlsAndStylesTests
{
    public class ADTests
    {
        [Fact]
        public void CurrentUserGivesAccountCodeNameAndDomain()
        {
            AdUser usr = AD.CurrentUser;
            Assert.Equal(Environment.UserName, usr.Code);
            Assert.Equal(Environment.UserName, usr.Name);
            Assert.Equal(Environment.UserDomainName, usr.Domain);
        }

        [Fact]
        public void QueriesWithoutDirectoryServerReportThroughToException()
        {
            // GetDomainUsers reports only InvalidOperation and NotSupported failures; Mono's LDAP
            // failure is neither, so it reaches the caller as it is.
            Assert.ThrowsAny<Exception>(() => AD.GetDomainUsers("nodomain.invalid", null));
            Assert.StartsWith("Enumerate domains", Assert.Throws<toException>(() => AD.GetForestUsers()).Message);
        }
    }
}
