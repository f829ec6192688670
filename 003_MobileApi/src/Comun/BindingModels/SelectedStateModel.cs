/*
 * Describes one selected state for data binding: the state value plus the hex color that goes with
 * it. A display name, whether an icon shows and which local resource to use are all worked out
 * from State each time they are read. The constructors set State first and then the color. The
 * color comes from the caller when one is given, and otherwise from the fixed per-state palette in
 * GetHexColor.
 */
using MobileApi.WS.Enums;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MobileApi.Comun.BindingModels
{
    public class SelectedStateModel
    {       
        /// <summary>
        /// Not kept in step with State after construction, so assigning State later leaves the
        /// earlier color in place.
        /// </summary>
        public string HexColor { get; set; }
       
        /// <summary>
        /// StateName, PortugalIconVisible and PortugalResource all read this value on every get, so
        /// changing it changes them with no further step.
        /// </summary>
        public State State { get; set; }

        public string StateName {
            get
            {
                string __temp = string.Empty;

                // Ten states have their own translation; every other value, Disposition included,
                // reaches the default branch.
                switch (State)
                {
                    case State.AdministrativeControl:
                        __temp = Traducciones.Translations.control_administrativo;
                    break;
                    case State.Driving:
                        __temp = Traducciones.Translations.driving;
                        break;
                    case State.Free_1:
                        __temp = Traducciones.Translations.descanso_libre;
                        break;
                    case State.Free_2:
                        __temp = Traducciones.Translations.trabajo_libre;
                        break;
                    case State.JourneyEnd:
                        __temp = Traducciones.Translations.fin_jornada;
                        break;
                    case State.JourneyStart:
                        __temp = Traducciones.Translations.inicio_jornada;
                        break;
                    case State.Loading:
                        __temp = Traducciones.Translations.Loading;
                        break;
                    case State.LunchDinnerBreak:
                        __temp = Traducciones.Translations.LaunchDinnerBreak;
                        break;
                    case State.MechanicalAssistance:
                        __temp = Traducciones.Translations.asistencia_mecanica;
                        break;
                    case State.Unloading:
                        __temp = Traducciones.Translations.Unloading;
                        break;
                    default:
                        __temp = Traducciones.Translations.disposicion;
                        break;
                }

                return __temp;
            }
        }


        public bool PortugalIconVisible
        {
            get 
            {
                // A new list is built on each read. The result is true for exactly the three
                // states that PortugalResource maps to a resource other than nothing.
                return new List<State>()
                {
                    State.Free_1,
                    State.Free_2,
                    State.Disposition
                }.Contains(State);
            }
        }

        public Enums.LocalResources PortugalResource
        {
            get
            {
                // Any state besides Free_1, Free_2 and Disposition has no case below, so it keeps
                // this nothing value.
                Enums.LocalResources resources = Enums.LocalResources.nothing;

                switch (State)
                {
                    case State.Free_1:
                        resources = Enums.LocalResources.estado_descanso;
                        break;
                    case State.Free_2:
                        resources = Enums.LocalResources.estado_trabajo;
                        break;
                    case State.Disposition:
                        resources = Enums.LocalResources.estado_disponible;
                        break;                  
                }

                return resources;
            }
        }


        public SelectedStateModel()
        {
            // State must be set before the call below, because GetHexColor reads it. Disposition
            // lands in the palette's default branch, giving the color built from 27, 88, 124.
            State = State.Disposition;
            HexColor = GetHexColor(State);
        }

        public SelectedStateModel(MobileApi.WS.Enums.State state, string hexColor)
        {
            State = state;

            // A null or empty hexColor falls back to the palette. For example, (Driving, "") gets
            // the color built from 255, 158, 0, while a whitespace-only string is kept as given.
            HexColor = hexColor != null && hexColor != string.Empty ? hexColor : GetHexColor(state);
        }

        /// <summary>
        /// Static, so it can be called without an instance. Each state gets one fixed RGB triple,
        /// turned into a string by Xamarin.Forms Color.ToHex.
        /// </summary>
        public static string GetHexColor(MobileApi.WS.Enums.State state)
        {
            string hexColor;

            switch (state)
            {
                case MobileApi.WS.Enums.State.JourneyStart:
                    hexColor = Color.FromRgb(174, 176, 93).ToHex();
                    break;
                case MobileApi.WS.Enums.State.JourneyEnd:
                    hexColor = Color.FromRgb(74, 178, 214).ToHex();
                    break;
                case MobileApi.WS.Enums.State.Loading:
                    hexColor = Color.FromRgb(156, 207, 49).ToHex();
                    break;
                case MobileApi.WS.Enums.State.Unloading:
                    hexColor = Color.FromRgb(235, 119, 166).ToHex();
                    break;
                case MobileApi.WS.Enums.State.Driving:
                    hexColor = Color.FromRgb(255, 158, 0).ToHex();
                    break;
                case MobileApi.WS.Enums.State.MechanicalAssistance:
                    hexColor = Color.FromRgb(197, 170, 245).ToHex();
                    break;
                case MobileApi.WS.Enums.State.AdministrativeControl:
                    hexColor = Color.FromRgb(189, 195, 198).ToHex(); ;
                    break;
                case MobileApi.WS.Enums.State.Free_1:
                    hexColor = Color.FromRgb(80, 74, 214).ToHex();
                    break;
                case MobileApi.WS.Enums.State.Free_2:
                    hexColor = Color.FromRgb(249, 237, 50).ToHex();
                    break;
                case MobileApi.WS.Enums.State.LunchDinnerBreak:
                    hexColor = Color.FromRgb(149, 137, 50).ToHex();
                    break;
                // Disposition and any state without its own case share this color.
                default:
                    hexColor = Color.FromRgb(27, 88, 124).ToHex();
                    break;
            }

            return hexColor;
        }
    }
}
