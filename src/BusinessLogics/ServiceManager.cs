/*
 * Decides whether a client IP address is approved by checking it against a blocked-address set.
 * The set is loaded from the IpAddresses table on first use and then served from CacheManager
 * under a key chosen once per application domain. AddIpAddress and DeleteIpAddress change only the
 * database rows and leave that cached set as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.Shared;

namespace OpenPhotoAlbum.BusinessLogics
{
    public class ServiceManager
    {
        private static readonly ServiceManager _instance;
        /// <summary>
        /// A fresh Guid per application domain, so each domain's cache entry is distinct from
        /// others.
        /// </summary>
        private static readonly Guid CacheKeyBlockedIPs;

        static ServiceManager()
        {
            _instance = new ServiceManager();
            CacheKeyBlockedIPs = Guid.NewGuid();
        }

        private ServiceManager() { }

        public static ServiceManager Instance
        {
            get { return _instance; }
        }

        private HashSet<string> BlockedIPs
        {
            get
            {
                // Get blocked ip list from cache
                if (CacheManager.Instance.ContainsKey(CacheKeyBlockedIPs))
                {
                    return CacheManager.Instance.ReadCache<HashSet<string>>(CacheKeyBlockedIPs);
                }

                // Since it's not cached , get blocked ip list from db
                var context = new DataClassesUADataContext();
                HashSet<string> blockedIPs = new HashSet<string>();

                // Rows with a null or empty address are skipped, so only real addresses can block
                // anyone.
                foreach (IpAddress address in context.IpAddresses)
                {
                    if (!String.IsNullOrEmpty(address.Address))
                    {
                        blockedIPs.Add(address.Address);
                    }
                }

                CacheManager.Instance.WriteCache(CacheKeyBlockedIPs, blockedIPs);

                return blockedIPs;
            }
        }

        public bool IsApproved()
        {
            // Reads HttpContext.Current, so this overload works only while a request is being
            // handled.
            return IsApproved(HttpContext.Current.Request.UserHostAddress);
        }

        public bool IsApproved(string ip)
        {
            // An exact, case-sensitive string match against whole addresses, with no ranges or
            // prefixes; a null ip is never in the set, so it is approved.
            return !BlockedIPs.Contains(ip);
        }

        public void AddIpAddress(string ip)
        {
            if (String.IsNullOrEmpty(ip))
            {
                return;
            }

            DataClassesUADataContext context = new DataClassesUADataContext();
            // No check for an existing row is made, so the same address can be stored more than
            // once.
            context.IpAddresses.InsertOnSubmit(new IpAddress() { Address = ip, StartingDate = DateTime.UtcNow });
            context.SubmitChanges();
        }

        public void DeleteIpAddress(string ip)
        {
            if (String.IsNullOrEmpty(ip))
            {
                return;
            }

            DataClassesUADataContext context = new DataClassesUADataContext();
            var query = context.IpAddresses.Where(address => address.Address == ip);
            // Removes every row holding this address, including duplicates added earlier.
            context.IpAddresses.DeleteAllOnSubmit(query);
            context.SubmitChanges();
        }
    }
}
