/*
 * Signs a player in through a Thirdweb wallet and then the game's backend. A button picks Apple or
 * Google as the auth provider, and ConnectWallet connects a personal wallet of the kind set in
 * LoginWallet on ActiveChainId. It then upgrades that wallet to a gas-sponsored smart wallet and
 * hands it to OnAccountLinked. There the backend issues a challenge, the smart wallet signs it as
 * a SIWE message, and a verify call finishes the login by storing the email and a new special key
 * before moving to the wardrobe. The isLoggingIn flag blocks overlapping attempts, and the loading
 * popup shown at the start is hidden on success and in each error handler.
 */
using Fusion;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using Thirdweb;
using Thirdweb.Unity;
using UnityEngine;
using UnityEngine.UI;

public class LoginPanelController : MonoBehaviour
{
    /// <summary>
    /// The chain the wallets connect to and the smart wallet is created on; the same value is sent
    /// to the backend as a string in the challenge request.
    /// </summary>
    [SerializeField] public int ActiveChainId = 56;

    public Button appleButton;
    public Button googleButton;

    [Header("Login Type")]
    public LoginWalletType LoginWallet;
    /// <summary>
    /// True while an attempt runs; it is cleared in the finally block, so a failed attempt does not
    /// leave the buttons locked out.
    /// </summary>
    private bool isLoggingIn = false;

    public enum LoginWalletType
    {
        EcosystemWallet,
        InAppWallet,
        WalletConnectWallet
    }

    /// <summary>
    /// Both buttons call the same ConnectWallet and differ only in the AuthProvider they pass.
    /// </summary>
    private void Start()
    {
        appleButton.onClick.AddListener(() => ConnectWallet(AuthProvider.Apple));
        googleButton.onClick.AddListener(() => ConnectWallet(AuthProvider.Google));
    }

    /// <summary>
    /// This is async void because it serves as a click handler, so exceptions cannot reach a
    /// caller; the whole flow therefore sits in try/catch.
    /// </summary>
    private async void ConnectWallet(AuthProvider authprovider)
    {
        // Prevent multiple simultaneous connections
        if (isLoggingIn)
        {
            return;
        }
        // The flag is set before the first await, so a second click arriving while this one is
        // pending returns at the check above.
        isLoggingIn = true;

        MessageBoxPopup.Show("Authenticating...", "Notice").ShowAsLoadingPopup();
        try
        {
            IThirdwebWallet personalWallet = null;

            // The wallet kind comes from the inspector field, not from the button that was
            // clicked; the WalletConnect branch ignores authprovider entirely.
            switch (LoginWallet)
            {
                case LoginWalletType.EcosystemWallet:
                    personalWallet = await ConnectEcosystemWallet(authprovider);
                    break;

                case LoginWalletType.InAppWallet:
                    personalWallet = await ConnectInAppWallet(authprovider);
                    break;

                case LoginWalletType.WalletConnectWallet:
                    personalWallet = await ConnectWalletConnectWallet();
                    break;
            }

            // Get the personal wallet address
            string personalAddress = await personalWallet.GetAddress();
            Debug.Log("========== PERSONAL WALLET ==========");
            Debug.Log($"Provider: {LoginWallet}");
            Debug.Log("Address: " + personalAddress);

            // The personal wallet becomes the signer of a smart wallet on ActiveChainId with gas
            // sponsored; the logs below compare the two addresses.
            var smartWallet = await ThirdwebManager.Instance.UpgradeToSmartWallet(
                    personalWallet,
                    ActiveChainId,
                    new SmartWalletOptions(sponsorGas: true)
                );

            string smartAddress = await smartWallet.GetAddress();
            Debug.Log("========== SMART WALLET ==========");
            Debug.Log("Address: " + smartAddress);
            Debug.Log($"Same Address: {personalAddress == smartAddress}");

            // Use the smart wallet for subsequent operations
            await OnAccountLinked(smartWallet);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            MessageBoxPopup.HideLoadingPopups();
        }
        finally
        {
            isLoggingIn = false; // Reset the flag
        }
    }

    /// <summary>
    /// Binds the chosen auth provider to the ecosystem id and wraps both in WalletOptions for the
    /// manager.
    /// </summary>
    private async Task<IThirdwebWallet> ConnectEcosystemWallet(AuthProvider authprovider)
    {
        var ecosystemOptions = new EcosystemWalletOptions(
            ecosystemId: "ecosystem.your-ecosystem-id",
            authprovider: authprovider
        );

        var walletOptions = new WalletOptions(
            provider: WalletProvider.EcosystemWallet,
            chainId: ActiveChainId,
            ecosystemWalletOptions: ecosystemOptions
        );

        return await ThirdwebManager.Instance.ConnectWallet(walletOptions);
    }

    private async Task<IThirdwebWallet> ConnectInAppWallet(AuthProvider authprovider)
    {
        var inAppOptions = new InAppWalletOptions(
            authprovider: authprovider
        );

        var walletOptions = new WalletOptions(
            provider: WalletProvider.InAppWallet,
            chainId: ActiveChainId,
            inAppWalletOptions: inAppOptions
        );

        return await ThirdwebManager.Instance.ConnectWallet(walletOptions);
    }

    private async Task<IThirdwebWallet> ConnectWalletConnectWallet()
    {
        var walletOptions = new WalletOptions(
            provider: WalletProvider.WalletConnectWallet,
            chainId: ActiveChainId
        );

        return await ThirdwebManager.Instance.ConnectWallet(walletOptions);
    }

    /// <summary>
    /// Runs the backend challenge-response login with the smart wallet. The email is read before
    /// the callbacks are registered so that they can use it later.
    /// </summary>
    private async Task OnAccountLinked(IThirdwebWallet wallet)
    {
        string walletAddress = await wallet.GetAddress();
        string chainId = ActiveChainId.ToString();
        string role = "player";

        // Get email from user's linked account
        var linkedAccounts = await wallet.GetLinkedAccounts();
        Debug.Log($"Linked Accounts Count: {linkedAccounts.Count}");
        foreach (var account in linkedAccounts)
        {
            Debug.Log($"Type: {account.Type}, Email: {account.Details.Email}");
        }

        // Try to find email from any linked account; a wallet with none (e.g. WalletConnect) has no email
        var mainLinkedAccount = linkedAccounts.FirstOrDefault();
        // Only the first linked account is read. With no linked accounts, or a first account
        // without an email, email is null, and SetPlayerEmail later receives null.
        var email = mainLinkedAccount?.Details.Email;

        // Use wallet address for backend login, but store email for player identification
        Debug.Log($"Wallet address used for backend login: {walletAddress}");

        // Step 1 asks the backend for a challenge for this address, chain and role. Success and
        // failure arrive as callbacks rather than as a return value.
        GlobalGameManager.Instance.APICall.GetLoginChallenge(
            walletAddress,
            chainId,
            role,
            async (APIModels.ChallengeResponse challengeResponse) =>
            {
                // Exceptions raised while converting, signing or building the request are caught
                // here, so the loading popup is still hidden.
                try
                {
                    // Sign the challenge message
                    var challengePayload = ConvertToThirdwebPayload(challengeResponse.Data);
                    // GenerateSIWE turns the challenge fields into a Sign-In with Ethereum text
                    // message. The verify payload below repeats the same fields, so the backend
                    // can rebuild and check what was signed.
                    var message = Thirdweb.Utils.GenerateSIWE(challengePayload);

                    // The signature comes from the smart wallet, whose address was the one sent in
                    // the challenge request.
                    string signature = await wallet.PersonalSign(message);

                    // step 2 : final verification and obtain jwt token
                    var verifyRequest = new APIModels.VerifyRequest
                    {
                        Payload = new APIModels.VerifyPayload
                        {
                            Address = challengeResponse.Data.Address,
                            ChainId = challengeResponse.Data.ChainId,
                            Domain = challengeResponse.Data.Domain,
                            ExpirationTime = challengeResponse.Data.ExpirationTime,
                            InvalidBefore = challengeResponse.Data.InvalidBefore,
                            IssuedAt = challengeResponse.Data.IssuedAt,
                            Nonce = challengeResponse.Data.Nonce,
                            Resources = challengeResponse.Data.Resources,
                            Statement = challengeResponse.Data.Statement,
                            Uri = challengeResponse.Data.Uri,
                            Version = challengeResponse.Data.Version
                        },
                        Role = role,
                        Signature = signature
                    };

                    GlobalGameManager.Instance.APICall.VerifyLogin(
                        verifyRequest,
                        (APIModels.VerifyResponse verifyResponse) =>
                        {
                            // Only after verification succeeds are the email stored and a fresh
                            // six-digit special key generated. The wardrobe step runs only if a
                            // StartManager instance exists.
                            GlobalGameManager.Instance.PlayerProperty.SetPlayerEmail(email);
                            GlobalGameManager.Instance.PlayerProperty.SetSpecialKey();
                            MessageBoxPopup.HideLoadingPopups();
                            if (StartManager.Instance != null)
                            {
                                StartManager.Instance.OnConnectToWardrobe();
                            }
                        },
                        (string error) =>
                        {
                            Debug.LogError(error);
                            MessageBoxPopup.HideLoadingPopups();
                        }
                    );
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex);
                    MessageBoxPopup.HideLoadingPopups();
                }
            },
            (string error) =>
            {
                Debug.LogError(error);
                MessageBoxPopup.HideLoadingPopups();
            }
        );
    }

    /// <summary>
    /// Copies the backend challenge model field for field into Thirdweb's LoginPayloadData, the
    /// type GenerateSIWE takes.
    /// </summary>
    private LoginPayloadData ConvertToThirdwebPayload(APIModels.ChallengeData challengeData)
    {
        return new LoginPayloadData
        {
            Domain = challengeData.Domain,
            Address = challengeData.Address,
            Statement = challengeData.Statement,
            Uri = challengeData.Uri,
            Version = challengeData.Version,
            ChainId = challengeData.ChainId,
            Nonce = challengeData.Nonce,
            IssuedAt = challengeData.IssuedAt,
            ExpirationTime = challengeData.ExpirationTime,
            InvalidBefore = challengeData.InvalidBefore,
            Resources = challengeData.Resources
        };
    }
}
