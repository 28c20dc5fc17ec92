// Stand-in for the Thirdweb SDK (Thirdweb, a wallet sign-in service): a plain local wallet keyed by the signed-in email, not the real service.
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;
using System.Threading.Tasks;
using Nethereum.Signer;
using Nethereum.Util;

namespace Thirdweb
{
    public enum AuthProvider { Default, Google, Apple }
    public enum WalletProvider { InAppWallet, WalletConnectWallet, EcosystemWallet }

    public class LinkedAccount
    {
        public string Type { get; set; }
        public LinkedAccountDetails Details { get; set; }
        public class LinkedAccountDetails
        {
            public string Email { get; set; }
        }
    }

    public interface IThirdwebWallet
    {
        Task<string> GetAddress();
        Task<List<LinkedAccount>> GetLinkedAccounts();
        Task<string> PersonalSign(string message);
    }

    // Private key = Keccak-256(UTF-8 email); signatures are EIP-191 personal_sign.
    public class LocalWallet : IThirdwebWallet
    {
        readonly EthECKey key;
        public string Email { get; }
        public AuthProvider AuthProvider { get; }
        public WalletProvider Provider { get; }
        public BigInteger ChainId { get; }

        public LocalWallet(string email, AuthProvider authProvider, WalletProvider provider, BigInteger chainId)
        {
            Email = email ?? "";
            AuthProvider = authProvider; Provider = provider; ChainId = chainId;
            key = new EthECKey(Sha3Keccack.Current.CalculateHash(Encoding.UTF8.GetBytes(Email)), true);
        }

        protected LocalWallet(LocalWallet from, BigInteger chainId) : this(from.Email, from.AuthProvider, from.Provider, chainId) { }

        public Task<string> GetAddress() => Task.FromResult(key.GetPublicAddress());
        public Task<List<LinkedAccount>> GetLinkedAccounts()
        {
            // An external (WalletConnect) wallet has no linked social or email account.
            if (Provider == WalletProvider.WalletConnectWallet) return Task.FromResult(new List<LinkedAccount>());
            string type = AuthProvider == AuthProvider.Default ? "email" : AuthProvider.ToString().ToLowerInvariant();
            return Task.FromResult(new List<LinkedAccount>
            {
                new LinkedAccount { Type = type, Details = new LinkedAccount.LinkedAccountDetails { Email = Email } }
            });
        }
        public Task<string> PersonalSign(string message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            return Task.FromResult(new EthereumMessageSigner().EncodeUTF8AndSign(message, key));
        }
    }

    public class SmartWallet : LocalWallet
    {
        /// <summary>
        /// sponsorGas is ignored, and the key is rebuilt from the same email, so the address equals
        /// the personal wallet's. A Thirdweb smart wallet has its own contract account address.
        /// </summary>
        public SmartWallet(LocalWallet personal, BigInteger chainId, bool sponsorGas) : base(personal, chainId) { }
    }

    public class LoginPayloadData
    {
        public string Domain { get; set; }
        public string Address { get; set; }
        public string Statement { get; set; }
        public string Uri { get; set; }
        public string Version { get; set; }
        public string ChainId { get; set; }
        public string Nonce { get; set; }
        public string IssuedAt { get; set; }
        public string ExpirationTime { get; set; }
        public string InvalidBefore { get; set; }
        public List<string> Resources { get; set; }
    }

    public static class Utils
    {
        // EIP-4361 (Sign-In with Ethereum) message text.
        public static string GenerateSIWE(LoginPayloadData p)
        {
            if (p == null) throw new ArgumentNullException(nameof(p));
            if (string.IsNullOrEmpty(p.Domain)) throw new ArgumentException("Domain is required");
            if (string.IsNullOrEmpty(p.Address)) throw new ArgumentException("Address is required");
            if (string.IsNullOrEmpty(p.Version)) throw new ArgumentException("Version is required");
            if (string.IsNullOrEmpty(p.ChainId)) throw new ArgumentException("ChainId is required");
            if (string.IsNullOrEmpty(p.Nonce)) throw new ArgumentException("Nonce is required");
            if (string.IsNullOrEmpty(p.IssuedAt)) throw new ArgumentException("IssuedAt is required");
            var sb = new StringBuilder();
            sb.Append(p.Domain).Append(" wants you to sign in with your Ethereum account:\n");
            sb.Append(p.Address).Append("\n\n");
            if (!string.IsNullOrEmpty(p.Statement)) sb.Append(p.Statement).Append('\n');
            if (!string.IsNullOrEmpty(p.Uri)) sb.Append("\nURI: ").Append(p.Uri);
            sb.Append("\nVersion: ").Append(p.Version);
            sb.Append("\nChain ID: ").Append(p.ChainId);
            sb.Append("\nNonce: ").Append(p.Nonce);
            sb.Append("\nIssued At: ").Append(p.IssuedAt);
            if (!string.IsNullOrEmpty(p.ExpirationTime)) sb.Append("\nExpiration Time: ").Append(p.ExpirationTime);
            if (!string.IsNullOrEmpty(p.InvalidBefore)) sb.Append("\nNot Before: ").Append(p.InvalidBefore);
            if (p.Resources != null && p.Resources.Count > 0)
            {
                sb.Append("\nResources:");
                foreach (var r in p.Resources) sb.Append("\n- ").Append(r);
            }
            return sb.ToString();
        }
    }
}
