// Stand-in for the Thirdweb Unity SDK (Thirdweb.Unity, a sign-in service): the manager signs in the account set in AccountEmail, not the real service.
using System;
using System.Numerics;
using System.Threading.Tasks;
using UnityEngine;

namespace Thirdweb.Unity
{
    public class InAppWalletOptions
    {
        public AuthProvider AuthProvider;
        public InAppWalletOptions(AuthProvider authprovider = AuthProvider.Default) { AuthProvider = authprovider; }
    }

    public class EcosystemWalletOptions
    {
        public string EcosystemId;
        public AuthProvider AuthProvider;
        public EcosystemWalletOptions(string ecosystemId = null, AuthProvider authprovider = AuthProvider.Default)
        { EcosystemId = ecosystemId; AuthProvider = authprovider; }
    }

    public class SmartWalletOptions
    {
        public bool SponsorGas;
        public SmartWalletOptions(bool sponsorGas) { SponsorGas = sponsorGas; }
    }

    public class WalletOptions
    {
        public WalletProvider Provider;
        public BigInteger ChainId;
        public InAppWalletOptions InAppWalletOptions;
        public EcosystemWalletOptions EcosystemWalletOptions;
        public WalletOptions(WalletProvider provider, BigInteger chainId, InAppWalletOptions inAppWalletOptions = null,
            EcosystemWalletOptions ecosystemWalletOptions = null)
        { Provider = provider; ChainId = chainId; InAppWalletOptions = inAppWalletOptions; EcosystemWalletOptions = ecosystemWalletOptions; }
    }

    public class ThirdwebManager : MonoBehaviour
    {
        public static ThirdwebManager Instance { get; private set; }

        // The account the stand-in service signs in (its email derives the wallet key).
        public string AccountEmail = "player@example.com";

        void Awake() { Instance = this; }
        void OnDestroy() { if (Instance == this) Instance = null; }

        static async Task<T> Work<T>(Func<T> f)
        {
            EngineHost.BeginWork();
            try { await Task.Yield(); return f(); }
            finally { EngineHost.EndWork(); }
        }

        public Task<IThirdwebWallet> ConnectWallet(WalletOptions options)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));
            // The email is read when the call is made, and no login step (one-time code or OAuth)
            // takes place before the wallet is built.
            string email = AccountEmail;
            return Work<IThirdwebWallet>(() =>
            {
                var auth = options.Provider switch
                {
                    WalletProvider.InAppWallet => options.InAppWalletOptions?.AuthProvider ?? AuthProvider.Default,
                    WalletProvider.EcosystemWallet => options.EcosystemWalletOptions?.AuthProvider ?? AuthProvider.Default,
                    _ => AuthProvider.Default
                };
                if (options.Provider == WalletProvider.EcosystemWallet && string.IsNullOrEmpty(options.EcosystemWalletOptions?.EcosystemId))
                    throw new ArgumentException("EcosystemId is required for an ecosystem wallet");
                return new LocalWallet(email, auth, options.Provider, options.ChainId);
            });
        }

        public Task<SmartWallet> UpgradeToSmartWallet(IThirdwebWallet personalWallet, BigInteger chainId, SmartWalletOptions smartWalletOptions)
        {
            // Only wallets built by this stub are accepted; Thirdweb takes any IThirdwebWallet as
            // the personal wallet.
            if (personalWallet is not LocalWallet local) throw new ArgumentException("Unknown wallet", nameof(personalWallet));
            return Work(() => new SmartWallet(local, chainId, smartWalletOptions?.SponsorGas ?? false));
        }
    }
}
