/*
 * Runs the new-game form, which edits a CompanyName holding a name, a province code and a city
 * code. Awake gives it a random name, and Start gives it a random location and fills the province
 * dropdown from LocationManager.province_dic. User edits flow back through OnProvinceChanged,
 * OnCityChanged and OnNameChanged. SetupDropDownWithCurrentLocation resyncs the dropdowns from
 * companyName without firing change events. Update copies companyFullName to the label every
 * frame.
 */
using EvlaLio.UIEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EvlaLio.Games.YI2048
{
    public class NewGamePanel : MonoBehaviour
    {


        #region 数据

        #region 属性

        private GameManager _manager;
        public GameManager manager
        {
            get
            {
                if (!GameManager.instance) { FindObjectOfType<GameManager>().SingletonInit(); }
                if (!_manager)
                {
                    _manager = GameManager.instance;
                }

                return _manager;
            }
            set
            {
                this._manager = value;
            }
        }

        public LocationManager location
        {
            get
            {
                return manager.locationManager;
            }
        }

        public string companyFullName
        {
            get
            {
                return companyName.ToString();
            }
        }

        /// <summary>
        /// Without a selector the mode is CompanyMode; otherwise the selector's title index is cast
        /// to GameModel.
        /// </summary>
        public GameModel gameModel
        {
            get
            {
                if (!gameModelSelector)
                {
                    return GameModel.CompanyMode;
                }
                return (GameModel)gameModelSelector.currentTitleIndex;
            }
        }
        #endregion


        public Catalogue gameModelSelector;
        public TMP_Dropdown drop_province, drop_city;
        public TMP_InputField text_companyName;
        public TMP_Text text_location, text_fullName;
        public CompanyName companyName;
        #endregion

        #region 方法

        #region 通用方法

        private void Awake()
        {
            GetRandomName();

            // Typing in the field overwrites companyName.mName; GetRandomName sets the text
            // without notify, so it does not trigger this.
            text_companyName.onValueChanged.AddListener(OnNameChanged);


        }

        private void Start()
        {
            GetRandomLocation();

            if (drop_province)
            {
                ReSetupProvinceDropDown();
                SetupDropDownWithCurrentLocation();
            }

            // Fills in a fresh name if the field is still empty at Start.
            if (string.IsNullOrEmpty(text_companyName.text))
            {
                GetRandomName();
            }

        }
        private void Update()
        {
            if (text_fullName)
            {
                text_fullName.text = companyFullName;
            }
        }
        #endregion

        public void GetRandomName()
        {
            companyName.mName = manager.nameSystem.GetRandomName();

            if (text_companyName)
            {
                text_companyName.SetTextWithoutNotify(companyName.mName);
            }
        }
        public void GetLocation()
        {
            UnityAction action = new UnityAction(delegate
            {
                int addressCode = location.iPLocation.address.adcode;
                // Uses the first two digits of the adcode as the province code and the next two as
                // the city code; 123456 gives 12 and 34.
                int pv_code = int.Parse(addressCode.ToString().Substring(0, 2));
                int ct_code = int.Parse(addressCode.ToString().Substring(2, 2));
                companyName.province = pv_code;
                companyName.city = ct_code;

                RefreshLocationText();
                SetupDropDownWithCurrentLocation();


            });
            // The province and city are applied only when RefreshAddress invokes the callback.
            location.iPLocation.RefreshAddress(action);
        }
        public void GetRandomLocation()
        {
            // These fallback codes stay in place if no province or city is picked.
            int p_code = 11;
            int c_code = 1;
            Province data = new Province();
            // Picks a random position, then walks the dictionary in enumeration order to reach
            // that entry.
            int pv_Index = UnityEngine.Random.Range(0, LocationManager.province_dic.Count);
            int pv_Count = 0;

            foreach (var item_pv in LocationManager.province_dic)
            {
                if (pv_Count++ == pv_Index)
                {
                    p_code = item_pv.Key;
                    data = item_pv.Value;
                    break;
                }
            }


            // A province with no cities gives Range(0, 0) = 0; the loop body never runs, so the
            // city stays 1.
            int ct_Index = UnityEngine.Random.Range(0, data.city_dic.Count);
            int ct_Count = 0;
            foreach (var city in data.city_dic)
            {
                if (ct_Count++ == ct_Index)
                {
                    c_code = city.Key;
                    break;
                }
            }
            companyName.province = p_code;
            companyName.city = c_code;

            RefreshLocationText();

        }
        public void ReSetupProvinceDropDown()
        {
            if (!drop_province)
            {
                return;
            }
            drop_province.ClearOptions();
            List<TMP_Dropdown.OptionData> province_options = new List<TMP_Dropdown.OptionData>();
            foreach (var p_data in LocationManager.province_dic)
            {
                TMP_Dropdown.OptionData p_Option = new TMP_Dropdown.OptionData();
                p_Option.text = p_data.Value.province_name;
                province_options.Add(p_Option);
            }
            drop_province.AddOptions(province_options);
        }

        /// <summary>
        /// Finds the province by the dropdown's caption text. If none matches, or it has no cities,
        /// it returns and the city options stay unchanged.
        /// </summary>
        public void ReSetupCityDropDown()
        {

            if (!drop_province || !drop_city)
            {
                return;
            }
            Province pv = new Province();

            foreach (var pv_item in LocationManager.province_dic)
            {
                if (drop_province.captionText.text == pv_item.Value.province_name)
                {
                    pv = pv_item.Value;
                    break;
                }
            }


            if (pv.city_dic == null || pv.city_dic.Count == 0)
            {
                return;
            }

            drop_city.ClearOptions();

            List<TMP_Dropdown.OptionData> ct_options = new List<TMP_Dropdown.OptionData>();
            foreach (var ct_data in pv.city_dic)
            {
                TMP_Dropdown.OptionData c_Option = new TMP_Dropdown.OptionData();
                c_Option.text = ct_data.Value;
                ct_options.Add(c_Option);
            }
            drop_city.AddOptions(ct_options);

        }

        public void RefreshLocationText()
        {
            if (text_location)
            {
                text_location.text = companyName.string_ct;
            }
        }

        public void SetupDropDownWithCurrentLocation()
        {
            string string_pv = companyName.string_pv;
            string string_ct = companyName.string_ct;

            foreach (var option in drop_province.options)
            {
                if (string_pv == option.text)
                {
                    drop_province.SetValueWithoutNotify(drop_province.options.IndexOf(option));
                    break;
                }
            }

            // ReSetupCityDropDown reads the province caption, so it must run after the province
            // value is set and before a city is matched.
            ReSetupCityDropDown();

            foreach (var option in drop_city.options)
            {
                if (string_ct == option.text)
                {
                    drop_city.SetValueWithoutNotify(drop_city.options.IndexOf(option));
                    break;
                }
            }
            // Collapses either dropdown if it is open, so the list closes after a sync.
            if (drop_province.IsExpanded)
            {
                drop_province.Hide();
            }
            if (drop_city.IsExpanded)
            {
                drop_city.Hide();
            }

        }
        public void OnProvinceChanged(int value)
        {
            var province_name = drop_province.options[drop_province.value].text;
            companyName.province = GetPvCode(province_name);
            // The city resets to code 1 whenever the province changes, and the dropdowns are then
            // resynced to that.
            companyName.city = 1;
            SetupDropDownWithCurrentLocation();
        }
        public void OnCityChanged(int value)
        {
            var city_name = drop_city.options[drop_city.value].text;
            companyName.city = GetCtCode(companyName.pv, city_name);

        }
        public void OnNameChanged(string text)
        {
            companyName.mName = text;
        }

        public int GetPvCode(string string_pv)
        {

            foreach (var item in LocationManager.province_dic)
            {
                if (item.Value.province_name == string_pv)
                {
                    return item.Key;
                }
            }
            // An unknown province name maps to 11, the same as the random-location default.
            return 11;
        }
        public int GetCtCode(Province pv, string string_ct)
        {
            // A null province, or a city name it does not list, gives city code 1.
            if (pv == null)
            {
                return 1;
            }
            foreach (var item in pv.city_dic)
            {
                if (item.Value == string_ct)
                {
                    return item.Key;
                }
            }
            return 1;
        }
        #endregion

    }
}
