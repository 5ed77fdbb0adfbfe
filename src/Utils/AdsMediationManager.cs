using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace UltimateFishmaster.Utils
{
    public class AdsMediationManager : MonoBehaviour
    {
        public const string IronSourceId = "YOUR_IRONSOURCE_APP_KEY";

        private static AdsMediationManager _instance;
        public static AdsMediationManager Instance
        {
            get
            {
                if(_instance == null)
                {
                    var go = new GameObject("AdsMediationManager");
                    _instance = go.AddComponent<AdsMediationManager>();
                }

                return _instance;
            }
        }

        private bool _isInitialized;
        private bool _isNoAds;

        private EventHandler _onBannerShow = new EventHandler();        

        // флаг для того, чтобы не показывать интерстишал, когда только показали ревард видос
        private bool _isInterstitialAllowed = true;
        public bool IsInterstitialAllowed
        {
            get { return _isInterstitialAllowed; }
            set
            {
                Debug.Log("<color=purple>AMM: Set IsInterstitialAllowed to </color>" + value);
                _isInterstitialAllowed = value;
            }
        }

        public event Action<bool> OnRewardVideoAvailable;
        private EventHandler _onRewardVideoClosed = new EventHandler();
        private EventHandler _onCompleteRewardVideo = new EventHandler();

        public EventHandler OnBannerShow { get { return _onBannerShow; } }
        public bool IsBannerShow { get; private set; }
        public bool IsInterstitionalShow { get; internal set; }
        public bool IsInitialized { get { return _isInitialized; } }

        void Awake()
        {
            if(_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void Initialize(bool isNoAds)
        {
            if(_isInitialized)
            {
                return;
            }

            _isNoAds = isNoAds;
            if (!_isNoAds)
            {
                Purchaser.Instance.OnNoAdsPurchased += OnNoAdsPurchased;
            }

            InitializeIronSource();
            InitializeBanner();
            InitializeInterstitional();
            InitializeRewardVideos();

            _isInitialized = true;
        }

        private void OnApplicationPause(bool isPaused)
        {
            if(!_isInitialized)
            {
                return;
            }

            IronSource.Agent.onApplicationPause(isPaused);
        }

        public void SetGdprConsent(bool status)
        {
            IronSource.Agent.setConsent(status);
        }

        private void InitializeIronSource()
        {
			IronSource.Agent.shouldTrackNetworkState (true);

			if(_isNoAds)
			{
				IronSource.Agent.init(IronSourceId, IronSourceAdUnits.REWARDED_VIDEO);
			}
			else
			{
				IronSource.Agent.init(IronSourceId, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);
			}
			IronSource.Agent.validateIntegration();
        }

        private void OnNoAdsPurchased(Product product)
        {
            HideAds();
        }

        public void HideAds()
        {
            _isNoAds = true;
            IsBannerShow = false;
            IronSource.Agent.hideBanner();
        }

		#region Banner
		private void InitializeBanner() 
		{
            if (_isNoAds)
            {
                return;
            }

            //Add Ad Events
            IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
			IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
			IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
			IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
			IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
			IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;
			IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER,IronSourceBannerPosition.BOTTOM);
		}

	    private void BannerAdLoadedEvent()
	    {
            if (_isNoAds)
            {
                return;
            }

			IronSource.Agent.displayBanner();
            _onBannerShow.Invoke();
            IsBannerShow = true;
	    }

		//Invoked when the banner loading process has failed.
		private void BannerAdLoadFailedEvent(IronSourceError error)
		{
            if (_isNoAds)
            {
                return;
            }

			IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER,IronSourceBannerPosition.BOTTOM);
		}
		//Invoked when end user clicks on the banner ad
		private void BannerAdClickedEvent() 
		{
		}

		//Notifies the presentation of a full screen content following user click
		private void BannerAdScreenPresentedEvent() 
		{
		}
		//Notifies the presented screen has been dismissed
		private void BannerAdScreenDismissedEvent()
		{
		}

		//Invoked when the user leaves the app
		private void BannerAdLeftApplicationEvent() 
		{   
		}

	    public void ShowBanner()
	    {
            if (_isNoAds)
            {
                return;
            }

            if (!IsBannerShow)
            {
                _onBannerShow.Invoke();
                IsBannerShow = true;
                IronSource.Agent.displayBanner();
            }
	    }
		#endregion

		#region Interstitial
		private void InitializeInterstitional() 
		{
            if (_isNoAds)
            {
                return;
            }
   
			//Add Ad Events
			IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
			IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
			IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
			IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
			IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
			IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
			IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
		}

		//Invoked when the interstitial ad failed to load.
		private void InterstitialAdLoadFailedEvent(IronSourceError error)
		{
		}

		//Invoked right before the interstitial screen is about to open.
		private void InterstitialAdShowSucceededEvent()
		{
            AudioManager.Instance.Mute();
		}

		//Invoked when the interstitial ad failed to show.
		private void InterstitialAdShowFailedEvent(IronSourceError error)
		{
            IsInterstitionalShow = false;
		}

		//Invoked when end user clicked on the interstitial ad
		private void InterstitialAdClickedEvent() 
		{
		}

		//Invoked when the interstitial ad closed and the user returned to the application screen.
		private void InterstitialAdClosedEvent() 
		{
            AudioManager.Instance.UnMute();
            IsInterstitionalShow = false;
		}

		//Invoked when the ad was available after the fetch
		private void InterstitialAdReadyEvent() 
		{
		}
        private void InterstitialAdOpenedEvent()
        {
            AudioManager.Instance.Mute();
        }

		public void FetchInterstitional()
		{
            if (_isNoAds)
            {
                return;
            }
			IronSource.Agent.loadInterstitial();
		}

	  public void ShowIntestitial() 
	  {
            if (_isNoAds)
            {
                return;
            }
            if(!IsInterstitialAllowed)
            {
                return;
            }

          IsInterstitionalShow = true;
          IronSource.Agent.showInterstitial();
            Debug.Log("devuser: in AdsMediationManager.ShowInterstitial isInterstitialAllowed = " + IsInterstitialAllowed);
        }
	
		#endregion

		#region RV
		private void InitializeRewardVideos() 
		{
            //Add Ad Events
		    IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
            
        }
        private void RewardedVideoAdOpenedEvent()
        {
            AudioManager.Instance.Mute();
        }
        //Invoked when the RewardedVideo ad view is about to be closed.
        //Your activity will now regain its focus.
        private void RewardedVideoAdClosedEvent()
        {
            AudioManager.Instance.UnMute();
            _onRewardVideoClosed.Invoke();
            _onRewardVideoClosed.Clear();
        }
        //Invoked when there is a change in the ad availability status.
        //@param - available - value will change to true when rewarded videos are available.
        //You can then show the video by calling showRewardedVideo().
        //Value will change to false when no videos are available.
        private void RewardedVideoAvailabilityChangedEvent(bool available)
        {
            if(OnRewardVideoAvailable != null)
            {
                OnRewardVideoAvailable(available);
            }
        }
        //Invoked when the video ad starts playing.
        private void RewardedVideoAdStartedEvent()
        {
        }
        //Invoked when the video ad finishes plating.
        private void RewardedVideoAdEndedEvent()
        {
        }
        //Invoked when the user completed the video and should be awarded.
        //@param - placement - The Placement object contains the reward data.
        private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
        {
            _onCompleteRewardVideo.Invoke();
            _onCompleteRewardVideo.Clear();
        }

        //Invoked when RewardedVideo call to show a rewarded video has failed
        //IronSourceError contains the reason for the failure.
        private void RewardedVideoAdShowFailedEvent(IronSourceError error)
        {
            AudioManager.Instance.UnMute();
        }

        public bool IsRewardedVideoAvaliable()
        {
            return IronSource.Agent.isRewardedVideoAvailable();
        }

        public void ShowRewardedVideo(Action onReward, Action onClose)
        {
            _onCompleteRewardVideo.Clear();
            _onCompleteRewardVideo.AddListener(onReward);
            _onRewardVideoClosed.AddListener(onClose);
			IronSource.Agent.showRewardedVideo();
		}
		#endregion
	}
}
