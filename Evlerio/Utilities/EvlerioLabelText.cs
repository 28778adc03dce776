/*
 * Maps numeric label IDs to display text in one of three languages, and records free-form label
 * texts into a file so they can be translated later. All state is static: languageText holds the
 * fixed translations, langIndex picks the column, and labelFile with labelTable controls
 * recording. SetLanguage sets the column that every later GetLabel(EvlerioLabelTextID) call reads.
 * LabelTextInit must run before GetLabel(string) records anything; before that call, after a
 * failed open, and after LabelTextCleanUp, that overload only hands its input back. The Instance
 * singleton carries no state of its own, so callers can use the static members directly.
 */
using System;
using System.Collections;
using System.IO;

namespace Evlerio.Utilities
{
	/// <summary>
	/// Translate label ID to label text
	/// </summary>
	public class EvlerioLabelText
	{
		/// <summary>
		/// Created lazily by Instance. All data and methods are static, so the instance holds no
		/// state of its own.
		/// </summary>
		private static EvlerioLabelText _instance = null;
		/// <summary>
		/// Only the final part of the recording path. LabelTextInit appends it straight after the
		/// application name with no separator, so the file name itself carries that prefix. For
		/// example, an application name of App gives AppNewLabel.txt inside the user system
		/// directory. Renaming this constant moves where texts are recorded and leaves any
		/// previously written file in place, because only the path built from this value is
		/// truncated when LabelTextInit opens it.
		/// </summary>
		private const string labelFileName = "NewLabel.txt";
		/// <summary>
		/// Both the column count of languageText and the loop bound in SetLanguage depend on this
		/// value.
		/// </summary>
		private const int NUM_LANG = 3;
		/// <summary>
		/// The highest ID that GetLabel(EvlerioLabelTextID) will look up. It is also the base from
		/// which IDs for unregistered texts are numbered.
		/// </summary>
		private const int LAST_LABEL_VALUE = 625;
		/// <summary>
		/// Column index into every row of languageText. Only SetLanguage writes it and only
		/// GetLabel(EvlerioLabelTextID) reads it. It starts at 0, so lookups made before any
		/// SetLanguage call read the first column, which holds the English wording in the table as
		/// written. SetLanguage assigns only a loop index below NUM_LANG or the value of
		/// EvlerioLanguage.ENGLISH. The column therefore stays in range as long as that enum value
		/// is also below NUM_LANG.
		/// </summary>
		private static int langIndex = 0;
		/// <summary>
		/// Pre-incremented before each use, so the first recorded text gets LAST_LABEL_VALUE + 1,
		/// which is 623. The counter lives for the whole process and does not reset when the file
		/// is reopened.
		/// </summary>
		private static int newLabelIndex = LAST_LABEL_VALUE;
		/// <summary>
		/// Holds the texts already written to the label file, so each text is recorded at most once
		/// per process.
		/// </summary>
		private static Hashtable labelTable = new Hashtable( );
		/// <summary>
		/// Stays null until LabelTextInit succeeds, and again after LabelTextCleanUp. While it is
		/// null, texts are not recorded.
		/// </summary>
		private static FileStream labelFile = null;

		/// <summary>
		/// Rows are indexed by the numeric value of EvlerioLabelTextID, so a row's position is its
		/// ID: inserting or removing a row shifts every later ID onto the wrong text. New rows
		/// belong at the end, with LAST_LABEL_VALUE raised to match. Columns are indexed by
		/// langIndex and must follow the order of EvlerioLiteral._languageString. Each row needs
		/// exactly NUM_LANG entries.
		/// </summary>
		private static string[][] languageText = {
		   new string[NUM_LANG]{ "System Error! SamplingRate is 0!!", "Error du système! Fréquence d'échantillonnage est de 0! !" , "Systemfehler! SamplingRate ist 0!!" },
new string[NUM_LANG]{ "AES3 Out", "AES3 Sortie", "AES3 Ausgang" },
new string[NUM_LANG]{ "Gain:{0:f1}dB", "Gain:{0:f1}dB", "Verstärkung:{0:f1}dB" },
new string[NUM_LANG]{ "XLLA:1-Ch Analog IO LINE IN/OUT", @"XLLA:Entrée/Sortie 1π, Analog", @"XLLA:1-ück Analog E/A LINE E/A" },
new string[NUM_LANG]{ "XLMA:1-Ch Analog IO MIC/LINE IN/OUT", "XLMA:Microphone/Ligne d'entrée/Ligne de sortie 1x, Analog", "XLMA: 1ück  Analog E/A MIC/LINE EIN/LINE AUS" },
new string[NUM_LANG]{ "XLLA:2-Ch Analog IO LINE IN/OUT", "XLLA:Entrée/Sortie 2π, Analog", "XLLA: 2ück Analog E/A LINE EIN/LINE AUS" },
new string[NUM_LANG]{ "Analog In", "Entrée Analogue", "Analog In" },
new string[NUM_LANG]{ "XLLT:4-Ch Telephone IO LINE IN/OUT", "XLLT:Téléphone IO Entrée/sortie 4 canaux, Téléphone", "XLLT: 4-ück Telefon E/A LINE E/L" },
new string[NUM_LANG]{ "Auto Clip Protect by {0}", "Clip Protection Automatique par {0}", "Automatischer Clip-Schutz durch {0}" },
new string[NUM_LANG]{ "Bass: {0:f2}", "Basses: {0:f2}", "Bass: {0:f2}" },
new string[NUM_LANG]{ "BLOCK DC", "BLOCK DC", "BLOCK DC" },
new string[NUM_LANG]{ "Gain", "Gain", "Gain" },
new string[NUM_LANG]{ "High: {0:f2}", "Elevée:{0:f2}", "Hoch: {0:f2}" },
new string[NUM_LANG]{ "LoCut: {0:f1}Hz", "LoCut:{0:f1}Hz", "LoCut: {0:f1}Hz" },
new string[NUM_LANG]{ "Low: {0:f2}", "Faible:{0:f2}", "Niedrig: {0:f2}" },
new string[NUM_LANG]{ "Mid: {0:f2}", "Milieu:{0:f2}", "Mitte:{0:f2}" },
new string[NUM_LANG]{ "Noise Gate: {0:f1}dB", @"Noise Gate : {0:f1}dB", "Rauschsperre: {0:f1}dB" },
new string[NUM_LANG]{ "No Mic Mute: {0:f1}dB", "Non Mic en sourdine: {0:f1}dB", "Kein Mikrophon-Mute: {0:f1}dB" },
new string[NUM_LANG]{ "Before Sample Clock", "Avant Sample Clock", "Before Sample Clock" },
new string[NUM_LANG]{ "Ch1: {0:f1}dB", "Ch1: {0:f1}dB", "Ch 1: {0:f1}dB" },
new string[NUM_LANG]{ "Ch2: {0:f1}dB", "Ch2: {0:f1}dB", "Ch 2: {0:f1}dB" },
new string[NUM_LANG]{ "Ch3: {0:f1}dB", "Ch3: {0:f1}dB", "Ch 3: {0:f1}dB" },
new string[NUM_LANG]{ "Ch4: {0:f1}dB", "Ch4: {0:f1}dB", "Ch 4: {0:f1}dB" },
new string[NUM_LANG]{ "Ch5: {0:f1}dB", "Ch5: {0:f1}dB", "Ch 5: {0:f1}dB" },
new string[NUM_LANG]{ "Both: {0:f1}dB", "Both: {0:f1}dB", "Beide: {0:f1}dB" },
new string[NUM_LANG]{ "Input Bus1:", "Entrée Bus1 :", "Eingang Bus1:" },
new string[NUM_LANG]{ "Output Bus1:", "Sortie Bus1 :", "Ausgabe Bus1:" },
new string[NUM_LANG]{ "Input Bus2:", "Entrée Bus2 :", "Eingang Bus2:" },
new string[NUM_LANG]{ "Output Bus2:", "Sortie Bus2 :", "Ausgabe Bus2:" },
new string[NUM_LANG]{ "Input Bus3:", "Entrée Bus3 :", "Eingang Bus3:" },
new string[NUM_LANG]{ "Output Bus3:", "Sortie Bus3 :", "Ausgabe Bus3:" },
new string[NUM_LANG]{ "Input Bus4:", "Entrée Bus4 :", "Eingang Bus4:" },
new string[NUM_LANG]{ "Output Bus4:", "Sortie Bus4 :", "Ausgabe Bus4:" },
new string[NUM_LANG]{ "BYPASS", "BYPASSER", "BYPASS" },
new string[NUM_LANG]{ "After Sample Clock", "Après Sample Clock", "After Sample Clock" },
new string[NUM_LANG]{ "Bass:{0:f2}", "Basses:{0:f2}", "Bass:{0:f2}" },
new string[NUM_LANG]{ "<None>", "<Aucun>", "<None>" },
new string[NUM_LANG]{ "<None selectable>", "<Aucune sélection>", "<Nichts wählbar>" },
new string[NUM_LANG]{ "<None selected>", "<Aucune sélection effectuée>", "<Nichts ausgewählt>" },
new string[NUM_LANG]{ "Pad:{0}dB", "Pad:{0}dB", "Pad:{0}dB" },
new string[NUM_LANG]{ "Normal", "Normal", "Normal" },
new string[NUM_LANG]{ "Peak:{0:f1}dB", "Peak:{0:f1}dB", "Peak:{0:f1}dB" },
new string[NUM_LANG]{ "Phantom:{0}/Fuse Failed", "Fantôme : {0} / Fusion Échouée", "Phantom: {0}/Sicherung Fehlgeschlagen" },
new string[NUM_LANG]{ "Phantom:OFF", "Fantôme : ARRET", "Phantom: OFF" },
new string[NUM_LANG]{ "Phantom:ON", "Fantôme : ON", "Phantom: ON" },
new string[NUM_LANG]{ "PHASE", "PHASE", "PHASE" },
new string[NUM_LANG]{ "Preset: {0}", "Présélection : {0}", "Voreinstellung: {0}" },
new string[NUM_LANG]{ "Mixer {0} to {1}: {2:f1}dB", "Mixeur {0} vers {1} : {2:f1}dB", "Mischer {0} bis {1}: {2:f1}dB" },
new string[NUM_LANG]{ "Matrix {0} x {1}: {2:f1}dB", "Matrice {0} x {1} : {2:f1}dB", "Matrix {0} x {1}: {2:f1}dB" },
new string[NUM_LANG]{ "LPF: {0:f0}Hz", "Filtre passe bas (LPF) :{0:f0}Hz", "LPF: {0:f0}Hz" },
new string[NUM_LANG]{ "Smoothing", "Lissant", "Glätten" },
new string[NUM_LANG]{ "Adaptive Clip", "Adaptive Clip", "Adaptiver Clip" },
new string[NUM_LANG]{ "Inverse", "Inverser", "Invertieren" },
new string[NUM_LANG]{ "Temp: {0:f1}sec", "Température : {0:f1}sec", "Temp: {0:f1}sec" },
new string[NUM_LANG]{ "Pre-Release: {0:f1}sec", "Pré-Release : {0:f1}sec", "Pre-Release: {0:f1}sec" },
new string[NUM_LANG]{ "Release: {0:f1}sec", @"Sortie d'enregistrement: {0:f1}sec", "Release(Loslassen): {0:f1}sec" },
new string[NUM_LANG]{ "Waveform", "Onde sonore", "Wellenform" },
new string[NUM_LANG]{ "Squarewave", "Carré", "Quadratwelle" },
new string[NUM_LANG]{ "Sinewave", "Onde sinusoïdale", "Sinuswelle" },
new string[NUM_LANG]{ "Sawtooth", "Scie", "Sägezahn" },
new string[NUM_LANG]{ "Triangle", "Triangulaire", "Dreieck" },
new string[NUM_LANG]{ "HPF: {0:f0}Hz", "Filtre passe-haut (HPF) :{0:f0}Hz", "HPF: {0:f0}Hz" },
new string[NUM_LANG]{ "LevelIn={0:f1}dB ", "LevelIn={0:f1}dB ", "LevelIn={0:f1}dB " },
new string[NUM_LANG]{ "No connection", @"Aucune connexion", "Keine Verbindung" },
new string[NUM_LANG]{ "NoiseGen", "NoiseGen", "NoiseGen" },
new string[NUM_LANG]{ "Gain: {0}dB:: <Error::EEPROM_WRITE>", @"Gain: {0}dB:: <Erreur:: EEPROM_WRITE>", "Verstärkung: {0}dB:: <Error::EEPROM_WRITE>" },
new string[NUM_LANG]{ "Invert  Polarity Point", @"Inverser le point de polarité", "Polarität des Dominant-Punkts invertieren" },
new string[NUM_LANG]{ "Mute", "Mute", "Mute" },
new string[NUM_LANG]{ "STANDBY", "STANDBY", "STANDBY" },
new string[NUM_LANG]{ "Volume:", "Volume :", "Lautstärke:" },
new string[NUM_LANG]{ "Source Digital", "Source Digitale", "Digitale Quelle" },
new string[NUM_LANG]{ "Unit{1}, Fader{2:d}: {0:f1}dB", "Unité{1}, Fader{2:d} : {0:f1}dB", "Einheit{1}, Fader{2:d}: {0:f1}dB" },
new string[NUM_LANG]{ "Microphone", "Microphone", "Microphone" },
new string[NUM_LANG]{ "Front Mic", "Micro Avant", "Vorderes Mikrofon" },
new string[NUM_LANG]{ "CALL", "CALL", "CALL" },
new string[NUM_LANG]{ "DELAY: {0} samples", @"DELAI: {0} échantillons", "DELAY: {0} Samples" },
new string[NUM_LANG]{ "L+R", "L+R", "L+R" },
new string[NUM_LANG]{ "L-R", "L-R", "L-R" },
new string[NUM_LANG]{ "L->R", "L->R", "L->R" },
new string[NUM_LANG]{ "On Hold", "En attente", "Wartet" },
new string[NUM_LANG]{ "Mobile:1&2", "Mobile:1&2", "Mobil:1&2" },
new string[NUM_LANG]{ "Mobile:1", "Mobile:1", "Mobil:1" },
new string[NUM_LANG]{ "Mobile:2", "Mobile:2", "Mobil:2" },
new string[NUM_LANG]{ "Handset", "Combiné", "Handapparat" },
new string[NUM_LANG]{ "Output", "Sortie", "Ausgabe" },
new string[NUM_LANG]{"Unit{1}, Input{2:d}->Output{3:d}: {0:f1}dB gain", @"Unité{1}, Entrée{2:d}->Sortie{3:d} : {0:f1}dB de gain", "Einheit{1}, Input{2:d}->Output{3:d}: {0:f1}dB Verstärkung" },
new string[NUM_LANG]{ "Restart EchoCanceler", @"Redémarrer le réducteur d'échos", "EchoCanceler neu starten" },
new string[NUM_LANG]{ "<No Selection>", "<Aucune sélection>", "<Keine Auswahl>" },
new string[NUM_LANG]{ "PTT", "Appuyez pour parler", "PTT" },
new string[NUM_LANG]{ "ParaEQ{0:d}: {1:f1}dB/20Hz at {2:f0}Hz", "ParaEQ{0:d} : {1:f1}dB/20Hz at {2:f0}Hz", "ParaEQ{0:d}: {1:f1}dB/20Hz bei {2:f0}Hz" },
new string[NUM_LANG]{ "Meter/Indicator", "Mètre/Indicateur", "Messgerät/Indikator" },
new string[NUM_LANG]{ "Audio Mute", "Muet Audio", "Audio-Mute" },
new string[NUM_LANG]{ "Master Gain", "Gain Maître", "Master-Gain" },
new string[NUM_LANG]{ "Pan", "Panoramique", "Schwenk" },
new string[NUM_LANG]{ "Master Mute", "Mute Maître", "Master-Mute" },
new string[NUM_LANG]{ "System Mute", "Mute du système", "System-Mute" },
new string[NUM_LANG]{ "Meter/Indicator 1", "Mètre/Indicateur 1", "Meter/Indicator 1" },
new string[NUM_LANG]{ "Meter/Indicator 2", "Mètre/Indicateur 2", "Meter/Indicator 2" },
new string[NUM_LANG]{ "Polarity", "Polarité", "Polarität" },
new string[NUM_LANG]{ "Power ON Mute", "Mettre Muet en MARCHE", "Power ON Mute" },
new string[NUM_LANG]{ "Power ON Recall Lock", "Rappel Lock de mise SOUS TENSION", "Power ON Recall Lock" },
new string[NUM_LANG]{ "Power ON Recall Preset", "Rappel Preset de mise SOUS TENSION", "Power ON Recall Preset" },
new string[NUM_LANG]{ "Power ON Recall Value", "Rappel Valeur de mise SOUS TENSION", "Power ON Recall Value" },
new string[NUM_LANG]{ "Power ON Value", "Valeur de mise SOUS TENSION", "Einschalten Wert" },
new string[NUM_LANG]{ "Preset {0}", "Preset {0}", "Preset {0}" },
new string[NUM_LANG]{ "Quantize STEP", "STEP de quantité", "Quantize STEP" },
new string[NUM_LANG]{ "Read Only", "Lecture Seule", "Schreibschutz" },
new string[NUM_LANG]{ "Read-Only", "Lecture Seule", "Schreibschutz" },
new string[NUM_LANG]{ "Alarm delay", "Retard d'alarme", "Alarm delay" },
new string[NUM_LANG]{ "Phantom Fuse", "Fuse Phantom", "Phantom Fuse" },
new string[NUM_LANG]{ "0 sec", "0 sec", "0 sec" },
new string[NUM_LANG]{ "Volume Limitter Threshold", "Seuil Limitateur de Volume", "Volume Limitter Threshold" },
new string[NUM_LANG]{ "0.5 sec", "0.5 sec", "0.5 sec" },
new string[NUM_LANG]{ "Refer: {0:f1}dB", "Refer: {0:f1}dB", "Refer: {0:f1}dB" },
new string[NUM_LANG]{ "Refer to Ch5", "Voir Ch5", "Bezug auf Ch5" },
new string[NUM_LANG]{ "Low-Pass Filter:", "Filtre passe-bas :", "Tiefpass-Filter:" },
new string[NUM_LANG]{ "Low Cut filter", "Filtre de Low Cut", "Low Cut-Filter" },
new string[NUM_LANG]{ "Recall Locked", "Rappel bloqué", "Erkennung gesperrt" },
new string[NUM_LANG]{ "Release: {0}", "Release : {0}", "Release (Loslassen): {0}" },
new string[NUM_LANG]{ "Release: {0:f2}dB/s", "Release : {0:f2}dB/s", "Release (Loslassen): {0:f2}dB/s" },
new string[NUM_LANG]{ "Attack: {0}dB", "Attaque: {0}dB", "Angriff: {0}dB" },
new string[NUM_LANG]{ "Compressor Ratio: {0:f1}:1", "Ratio du Compresseur : {0:f1}:1", "Kompressor-Verhältnis: {0:f1}:1" },
new string[NUM_LANG]{ "Dynamic Range Control", "Contrôlede la Plage Dynamique", "Dynamic Range Control" },
new string[NUM_LANG]{ "Hold: {0}", "Hold : {0}", "Halten: {0}" },
new string[NUM_LANG]{ "Max Gain: {0:f1}dB", "Gain Max : {0:f1}dB", "Max. Verstärkung: {0:f1}dB" },
new string[NUM_LANG]{ "Max Gain: {0}dB:: <Error::EEPROM_WRITE>", @"Gain Max : {0}dB:: <Erreur:: EEPROM_WRITE>", "Max Gain: {0}dB:: <Error::EEPROM_WRITE>" },
new string[NUM_LANG]{ "Attack: {0:f2}dB/s", "Attaque : {0:f2}dB/s", "Angriff: {0:f2}dB/s" },
new string[NUM_LANG]{ "Expander", "Expander", "Expander" },
new string[NUM_LANG]{ "Expander Ratio: {0:f1}:1", @"Ratio d'Expandeur: {0:f1}:1", "Expanderverhältnis: {0:f1}:1" },
new string[NUM_LANG]{ "Noise Threshold: {0}dB", "Seuil de bruits : {0}dB", "Rauschschwelle: {0}dB" },
new string[NUM_LANG]{ "Setup 1", "Configurer 1", "Einstellung 1" },
new string[NUM_LANG]{ "Setup 2", "Configurer 2", "Einstellung 2" },
new string[NUM_LANG]{ "Hold: {0:f2}sec", "Maintien : {0:f2} seco", "Halten: {0:f2} Sek" },
new string[NUM_LANG]{ "System Sampling rates don't match:\n{0}\nThis app's sampling rate is {1}!!", "Les fréquences d'échantillonnage du système ne correspondent pas :\n{0}\nLa fréquence d'échantillonnage de cet appareil est de {1}!!", "Systemabtastraten stimmen nicht überein:\n{0}\nAbtastrate dieser App {1}!!" },
new string[NUM_LANG]{ "Refer: {0:f1}dB", "Refer: {0:f1}dB", "Refer: {0:f1}dB" },
new string[NUM_LANG]{ "Remove Usb Audio Connection", "Retirer la connexion audio Usb", "Usb-Audio-Verbindung wird entfernt" },
new string[NUM_LANG]{ "MISC", "Divers", "SONSTIGES" },
new string[NUM_LANG]{ "Bits/Wordlength", @"Bits/Longueur de Mots", "Bits/Wortlänge" },
new string[NUM_LANG]{ "LPF Cutoff Freq: {0}Hz", "LPF Fréquence de Cut-off : {0}Hz", "LPF-Cutoff-Frq: {0}Hz" },
new string[NUM_LANG]{ "LPF: {0}Hz", "LPF: {0}Hz", "LPF: {0}Hz" },
new string[NUM_LANG]{ "Hold: {0}:: <Error::EEPROM_WRITE>", @"Maintien : {0}:: <Erreur:: EEPROM_WRITE>", "Halten: {0}:: <Error::EEPROM_WRITE>" },
new string[NUM_LANG]{"Attenuat:{0}dB Indicate:{1}dB", @"Atténuation : {0}dB Indiquer :{1}dB", "Steckerdämpfung: {0} dB - Anzeige: {1} dB" },
new string[NUM_LANG]{ "Fader: {0:f1}dB < Go Back to {1}::IsLinked:{2} >", "Fader : {0:f1}dB < Retour à {1}::IsLinked :{2} >", "Fader: {0:f1}dB < Gehe zurück zu {1}::IsLinked:{2}>" },
new string[NUM_LANG]{ "Sidetone", "Sidetone", "Sidetone" },
new string[NUM_LANG]{ "Passthrough", "PASSAGE DIRECT", "Passthrough" },
new string[NUM_LANG]{ "Normal Audio", "Audio normal", "Normale Audio" },
new string[NUM_LANG]{ "Saffary", "Saffary", "Saffary" },
new string[NUM_LANG]{"Delay:{0} samples", @"Délai:{0} échantillons", "Verzögerung: {0} Samples" },
new string[NUM_LANG]{ "L->L", "L->L", "L->L" },
new string[NUM_LANG]{ "R->R", "R->R", "R->R" },
new string[NUM_LANG]{ "System Sampling Rate is {0}", "Fréquence d'échantillonnage du système est de {0}", "Systemabtastrate ist {0}" },
new string[NUM_LANG]{ "Loudspeaker", "Haut parleur", "Lautsprecher" },
new string[NUM_LANG]{ "Regulator:{0} Reset Count: {1}", "Régulateur : {0} Nombre de réinitialisations: {1}", "Regler: {0} Anzahl der Rücksetzungen: {1}" },
new string[NUM_LANG]{ "FROM CALL", "FROM CALL", "FROM CALL" },
new string[NUM_LANG]{ "Output Headphone", "Sortie Casque audio", "Ausgabe Kopfhörer" },
new string[NUM_LANG]{ "SENDTO CALL", "SENDTO CALL", "SENDTO CALL" },
new string[NUM_LANG]{ "KScale", "KScale", "KScale" },
new string[NUM_LANG]{ "ADAPTIVE", "ADAPTIVE", "ADAPTIVE" },
new string[NUM_LANG]{ "DAW playback:{0}dB", "Lecture DAW :{0}dB", "DAW-Wiedergabe: {0} dB" },
new string[NUM_LANG]{ "Cancel", "Annuler", "Abbrechen" },
new string[NUM_LANG]{ "GPIO IN", "GPIO IN", "GPIO IN" },
new string[NUM_LANG]{ "Phase Shift", "Phase Shift", "Phase Shift" },
new string[NUM_LANG]{ "Please load a preset page!!", "Veuillez charger une page de présélections !!", "Bitte laden Sie eine Voreinstellungsseite!!" },
new string[NUM_LANG]{ "MOBILE", "MOBIL", "MOBIL" },
new string[NUM_LANG]{ "USB:{0}dB", "USB:{0}dB", "USB: {0} dB" },
new string[NUM_LANG]{ "In-Phase", "En phase", "In-Phase" },
new string[NUM_LANG]{ "Error: Something wrong with Audio file", @"Erreur : Un problème avec le fichier Audio", "Fehler: Irgendetwas mit der Audio-Datei stimmt nicht" },
new string[NUM_LANG]{ "Input", "Entrée", "Eingabe" },
new string[NUM_LANG]{ "Ring Delay", "Délai de sonnerie", "Klingelverzögerung" },
new string[NUM_LANG]{ "ParaEQ{0:d}: {1:f1}dB/20Hz at Break Point{2:d}", "ParaEQ{0:d} : {1:f1}dB/20Hz at Break Point{2:d}", "ParaEQ{0:d}: {1:f1}dB/20Hz bei Breakpoint{2:d}" },
new string[NUM_LANG]{ "Release: {0}sec", "Release : {0}sec", "Release: {0}Sek" },
new string[NUM_LANG]{ "Release: {0}mSec", "Release : {0}mSec", "Release: {0}mSek" },
new string[NUM_LANG]{ "LoCut: {0}Hz", "LoCut : {0}Hz", "LoCut: {0}Hz" },
new string[NUM_LANG]{ "Ratio: {0:f1}:1", "Ratio : {0:f1}:1", "Verhältnis: {0:f1}:1" },
new string[NUM_LANG]{ "Release: {0:f1}sec", @"Sortie d'enregistrement: {0:f1}sec", "Release(Loslassen): {0:f1}sec" },
new string[NUM_LANG]{ "MIXING::DELAY: {0} samples", @"MIXING::DELAI: {0} échantillons", "MIX::DELAY: {0} Samples" },
new string[NUM_LANG]{ "Input{0:d}->Output{1:d}: {2:f1}dB gain", @"Entrée{0:d}->Sortie{1:d} : {2:f1}dB de gain", "Eingabe{0:d}->Ausgabe{1:d}: {2:f1}dB Verstärkung" },
new string[NUM_LANG]{ "No data", "Aucune donnée", "Keine Daten" },
new string[NUM_LANG]{ "Bass Up:{0}dB", "Bass Up :{0}dB", "Bass Up: {0}dB" },
new string[NUM_LANG]{ "Treble Up:{0}dB", "Treble Up :{0}dB", "Treble Up: {0}dB" },
new string[NUM_LANG]{ "Parametric: {0:f1}dB/20Hz at {1:f1}Hz", "Paramétrique : {0:f1}dB/20Hz at {1:f1}Hz", "Parametrisch: {0:f1}dB/20Hz bei {1:f1}Hz" },
new string[NUM_LANG]{ "Reverb: {0}", "Reverb: {0}", "Reverb: {0}" },
new string[NUM_LANG]{ "Reverb: {0}ms", "Reverb: {0}ms", "Reverb: {0}ms" },
new string[NUM_LANG]{ "OUTPUT:{0}", "OUTPUT:{0}", "OUTPUT: {0}" },
new string[NUM_LANG]{ "AUDIOOUT_MONO", "AUDIOOUT_MONO", "AUDIOOUT_MONO" },
new string[NUM_LANG]{ "AUDIOOUT_STEREO", "AUDIOOUT_STEREO", "AUDIOOUT_STEREO" },
new string[NUM_LANG]{ "PROCRAM", "PROGRAMM", "PROGRAMM" },
new string[NUM_LANG]{ "MIXING", "MIXAGE", "MIXEN" },
new string[NUM_LANG]{ "Rate: {0}", "Débit : {0}", "Bewertung: {0}" },
new string[NUM_LANG]{ "Silicon Chip Error", @"Erreur de la puce Silicon", "Silicon Chip Error" },
new string[NUM_LANG]{ "Open", "Ouvert", "Open" },
new string[NUM_LANG]{ "Open / Channel Link", "Ouvert / Lien du canal", "Open / Channel Link" },
new string[NUM_LANG]{ "Indicate:{0}dB", "Indiquer :{0}dB", "Anzeige: {0} dB" },
new string[NUM_LANG]{ "XLMPD:Mic/Phantom Drive-1 Unit ", "XLMPD:Mic/Phantom Drive-1 Unit ", "XLMPD:Mic/Phantom Drive-1 Unit " },
new string[NUM_LANG]{ "XLVCU:Variable Curve", "XLVCU:Variable Curve", "XLVCU:Variable Curve" },
new string[NUM_LANG]{ "Level:{0}dB Duration:{1}sec", "Level:{0}dB Duration:{1}sec", "Level:{0}dB Duration:{1}sec" },
new string[NUM_LANG]{ "XLPAI:Protector-1 Audio Input", "XLPAI:Protector-1 Audio Input", "XLPAI:Protector-1 Audio Input" },
new string[NUM_LANG]{ "Level={0}dB", "Level={0}dB", "Level={0}dB" },
new string[NUM_LANG]{ "XLPAO:Protector-1 Audio Output", "XLPAO:Protector-1 Audio Output", "XLPAO:Protector-1 Audio Output" },
new string[NUM_LANG]{ "Device Power Is Less Than Required" ,"En cas d'alimentation de l'unité avec 15,9 V ou moins, tous les périphériques USB doivent recevoir l'alimentation de l'extérieur." ,"Device Power Is Less Than Required" },
// LABEL_ID_200 to LABEL_ID_331 have no text in this table; their rows read empty.
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
new string[NUM_LANG]{ "", "", "" },
// From 332 on: the members named by their callers (EvlerioLabelTextID), in enum order.
new string[NUM_LANG]{ "Mute All", "Mute All", "Mute All" },
new string[NUM_LANG]{ "Unmute All", "Unmute All", "Unmute All" },
new string[NUM_LANG]{ "Design", "Design", "Design" },
new string[NUM_LANG]{ "Online", "Online", "Online" },
new string[NUM_LANG]{ "Settings", "Settings", "Settings" },
new string[NUM_LANG]{ "Aux ID", "Aux ID", "Aux ID" },
new string[NUM_LANG]{ "Appearance", "Appearance", "Appearance" },
new string[NUM_LANG]{ "Atlas", "Atlas", "Atlas" },
new string[NUM_LANG]{ "Auto Logout", "Auto Logout", "Auto Logout" },
new string[NUM_LANG]{ "Auto Logout", "Auto Logout", "Auto Logout" },
new string[NUM_LANG]{ "Component ID", "Component ID", "Component ID" },
new string[NUM_LANG]{ "Component Name", "Component Name", "Component Name" },
new string[NUM_LANG]{ "Device Model", "Device Model", "Device Model" },
new string[NUM_LANG]{ "I/O Label", "I/O Label", "I/O Label" },
new string[NUM_LANG]{ "Cable ID", "Cable ID", "Cable ID" },
new string[NUM_LANG]{ "Cable Type", "Cable Type", "Cable Type" },
new string[NUM_LANG]{ "Bill of Materials", "Bill of Materials", "Bill of Materials" },
new string[NUM_LANG]{ "No connection", "No connection", "No connection" },
new string[NUM_LANG]{ "(not connected)", "(not connected)", "(not connected)" },
new string[NUM_LANG]{ "Exit", "Exit", "Exit" },
new string[NUM_LANG]{ "Network View", "Network View", "Network View" },
new string[NUM_LANG]{ "New Project", "New Project", "New Project" },
new string[NUM_LANG]{ "Library", "Library", "Library" },
new string[NUM_LANG]{ "Open Network", "Open Network", "Open Network" },
new string[NUM_LANG]{ "Open Project", "Open Project", "Open Project" },
new string[NUM_LANG]{ "Properties", "Properties", "Properties" },
new string[NUM_LANG]{ "Project View", "Project View", "Project View" },
new string[NUM_LANG]{ "Channel ID", "Channel ID", "Channel ID" },
new string[NUM_LANG]{ "Hardware Layout", "Hardware Layout", "Hardware Layout" },
new string[NUM_LANG]{ "Delete", "Delete", "Delete" },
new string[NUM_LANG]{ "Cable", "Cable", "Cable" },
new string[NUM_LANG]{ "Cable ID", "Cable ID", "Cable ID" },
new string[NUM_LANG]{ "Clear 3rd Party Control", "Clear 3rd Party Control", "Clear 3rd Party Control" },
new string[NUM_LANG]{ "Clear Parameters", "Clear Parameters", "Clear Parameters" },
new string[NUM_LANG]{ "Clear Preset", "Clear Preset", "Clear Preset" },
new string[NUM_LANG]{ "Close", "Close", "Close" },
new string[NUM_LANG]{ "Component Resource", "Component Resource", "Component Resource" },
new string[NUM_LANG]{ "Container", "Container", "Container" },
new string[NUM_LANG]{ "Control", "Control", "Control" },
new string[NUM_LANG]{ "Control Link", "Control Link", "Control Link" },
new string[NUM_LANG]{ "Copy", "Copy", "Copy" },
new string[NUM_LANG]{ "Copy Parameter", "Copy Parameter", "Copy Parameter" },
new string[NUM_LANG]{ "Device Name", "Device Name", "Device Name" },
new string[NUM_LANG]{ "Apply", "Apply", "Apply" },
new string[NUM_LANG]{ "Change", "Change", "Change" },
new string[NUM_LANG]{ "Control Network", "Control Network", "Control Network" },
new string[NUM_LANG]{ "Dante Network 1", "Dante Network 1", "Dante Network 1" },
new string[NUM_LANG]{ "Dante Network 2", "Dante Network 2", "Dante Network 2" },
new string[NUM_LANG]{ "Device Name", "Device Name", "Device Name" },
new string[NUM_LANG]{ "Device Network", "Device Network", "Device Network" },
new string[NUM_LANG]{ "Password", "Password", "Password" },
new string[NUM_LANG]{ "DHCP", "DHCP", "DHCP" },
new string[NUM_LANG]{ "Gateway", "Gateway", "Gateway" },
new string[NUM_LANG]{ "IP Address", "IP Address", "IP Address" },
new string[NUM_LANG]{ "Netmask", "Netmask", "Netmask" },
new string[NUM_LANG]{ "Clear Password", "Clear Password", "Clear Password" },
new string[NUM_LANG]{ "Update Password", "Update Password", "Update Password" },
new string[NUM_LANG]{ "Custom Time Zone", "Custom Time Zone", "Custom Time Zone" },
new string[NUM_LANG]{ "Daylight Saving", "Daylight Saving", "Daylight Saving" },
new string[NUM_LANG]{ "DNS", "DNS", "DNS" },
new string[NUM_LANG]{ "Site Manager Network", "Site Manager Network", "Site Manager Network" },
new string[NUM_LANG]{ "NTP", "NTP", "NTP" },
new string[NUM_LANG]{ "Time Zone", "Time Zone", "Time Zone" },
new string[NUM_LANG]{ "Network Test", "Network Test", "Network Test" },
new string[NUM_LANG]{ "Some changes take effect after the application is restarted.", "Some changes take effect after the application is restarted.", "Some changes take effect after the application is restarted." },
new string[NUM_LANG]{ "Save", "Save", "Save" },
new string[NUM_LANG]{ "Language", "Language", "Language" },
new string[NUM_LANG]{ "Remove Device", "Remove Device", "Remove Device" },
new string[NUM_LANG]{ "Export Schematic", "Export Schematic", "Export Schematic" },
new string[NUM_LANG]{ "Upgrade Analog Firmware", "Upgrade Analog Firmware", "Upgrade Analog Firmware" },
new string[NUM_LANG]{ "Upgrade Digital Firmware", "Upgrade Digital Firmware", "Upgrade Digital Firmware" },
new string[NUM_LANG]{ "Upgrade Front Panel Firmware", "Upgrade Front Panel Firmware", "Upgrade Front Panel Firmware" },
new string[NUM_LANG]{ "Flash Off", "Flash Off", "Flash Off" },
new string[NUM_LANG]{ "Flash On", "Flash On", "Flash On" },
new string[NUM_LANG]{ "Mute Off", "Mute Off", "Mute Off" },
new string[NUM_LANG]{ "Mute On", "Mute On", "Mute On" },
new string[NUM_LANG]{ "Remote Reset", "Remote Reset", "Remote Reset" },
new string[NUM_LANG]{ "Synchronize Clock", "Synchronize Clock", "Synchronize Clock" },
new string[NUM_LANG]{ "Clear All User Data", "Clear All User Data", "Clear All User Data" },
new string[NUM_LANG]{ "Test Schematic", "Test Schematic", "Test Schematic" },
new string[NUM_LANG]{ "Test Schematic (Random)", "Test Schematic (Random)", "Test Schematic (Random)" },
new string[NUM_LANG]{ "Start Control", "Start Control", "Start Control" },
new string[NUM_LANG]{ "Login", "Login", "Login" },
new string[NUM_LANG]{ "Logout", "Logout", "Logout" },
new string[NUM_LANG]{ "Device Properties", "Device Properties", "Device Properties" },
new string[NUM_LANG]{ "USB Firmware Rescue", "USB Firmware Rescue", "USB Firmware Rescue" },
new string[NUM_LANG]{ "Date", "Date", "Date" },
new string[NUM_LANG]{ "Description", "Description", "Description" },
new string[NUM_LANG]{ "Destination Label", "Destination Label", "Destination Label" },
new string[NUM_LANG]{ "End Date", "End Date", "End Date" },
new string[NUM_LANG]{ "Focux", "Focux", "Focux" },
new string[NUM_LANG]{ "Font Size", "Font Size", "Font Size" },
new string[NUM_LANG]{ "Frequency Band", "Frequency Band", "Frequency Band" },
new string[NUM_LANG]{ "Preset", "Preset", "Preset" },
new string[NUM_LANG]{ "Component Input", "Component Input", "Component Input" },
new string[NUM_LANG]{ "Component Output", "Component Output", "Component Output" },
new string[NUM_LANG]{ "Group Input", "Group Input", "Group Input" },
new string[NUM_LANG]{ "Height", "Height", "Height" },
new string[NUM_LANG]{ "Preferred Language", "Preferred Language", "Preferred Language" },
new string[NUM_LANG]{ "Identity", "Identity", "Identity" },
new string[NUM_LANG]{ "Image", "Image", "Image" },
new string[NUM_LANG]{ "Image File", "Image File", "Image File" },
new string[NUM_LANG]{ "Input/Output", "Input/Output", "Input/Output" },
new string[NUM_LANG]{ "Presets", "Presets", "Presets" },
new string[NUM_LANG]{ "Design Mode", "Design Mode", "Design Mode" },
new string[NUM_LANG]{ "Diagnostic", "Diagnostic", "Diagnostic" },
new string[NUM_LANG]{ "Done", "Done", "Done" },
new string[NUM_LANG]{ "No device to import", "No device to import", "No device to import" },
new string[NUM_LANG]{ "Online Mode", "Online Mode", "Online Mode" },
new string[NUM_LANG]{ "Please wait...", "Please wait...", "Please wait..." },
new string[NUM_LANG]{ "QC Test 1", "QC Test 1", "QC Test 1" },
new string[NUM_LANG]{ "AES/EBU Test", "AES/EBU Test", "AES/EBU Test" },
new string[NUM_LANG]{ "Dante Test", "Dante Test", "Dante Test" },
new string[NUM_LANG]{ "Noise Test", "Noise Test", "Noise Test" },
new string[NUM_LANG]{ "Distortion Test", "Distortion Test", "Distortion Test" },
new string[NUM_LANG]{ "QC Test 4", "QC Test 4", "QC Test 4" },
new string[NUM_LANG]{ "QC Test 5", "QC Test 5", "QC Test 5" },
new string[NUM_LANG]{ "QC Test 6", "QC Test 6", "QC Test 6" },
new string[NUM_LANG]{ "QC Test 7", "QC Test 7", "QC Test 7" },
new string[NUM_LANG]{ "QC Test 8", "QC Test 8", "QC Test 8" },
new string[NUM_LANG]{ "Logic Test", "Logic Test", "Logic Test" },
new string[NUM_LANG]{ "Start", "Start", "Start" },
new string[NUM_LANG]{ "Stop", "Stop", "Stop" },
new string[NUM_LANG]{ "About", "About", "About" },
new string[NUM_LANG]{ "Connect", "Connect", "Connect" },
new string[NUM_LANG]{ "Import Application", "Import Application", "Import Application" },
new string[NUM_LANG]{ "Help", "Help", "Help" },
new string[NUM_LANG]{ "Management", "Management", "Management" },
new string[NUM_LANG]{ "Preferences", "Preferences", "Preferences" },
new string[NUM_LANG]{ "Devices", "Devices", "Devices" },
new string[NUM_LANG]{ "File", "File", "File" },
new string[NUM_LANG]{ "Panels", "Panels", "Panels" },
new string[NUM_LANG]{ "Four Point", "Four Point", "Four Point" },
new string[NUM_LANG]{ "Six Point", "Six Point", "Six Point" },
new string[NUM_LANG]{ "Two Point", "Two Point", "Two Point" },
new string[NUM_LANG]{ "Log to File", "Log to File", "Log to File" },
new string[NUM_LANG]{ "Label", "Label", "Label" },
new string[NUM_LANG]{ "LED", "LED", "LED" },
new string[NUM_LANG]{ "LED Color", "LED Color", "LED Color" },
new string[NUM_LANG]{ "Link", "Link", "Link" },
new string[NUM_LANG]{ "Links", "Links", "Links" },
new string[NUM_LANG]{ "Map Physical Device", "Map Physical Device", "Map Physical Device" },
new string[NUM_LANG]{ "No Hardware", "No Hardware", "No Hardware" },
new string[NUM_LANG]{ "Preset", "Preset", "Preset" },
new string[NUM_LANG]{ "MIPS", "MIPS", "MIPS" },
new string[NUM_LANG]{ "Module Name", "Module Name", "Module Name" },
new string[NUM_LANG]{ "Manufacturer", "Manufacturer", "Manufacturer" },
new string[NUM_LANG]{ "Max", "Max", "Max" },
new string[NUM_LANG]{ "Media Center", "Media Center", "Media Center" },
new string[NUM_LANG]{ "Memory 1", "Memory 1", "Memory 1" },
new string[NUM_LANG]{ "Memory 2", "Memory 2", "Memory 2" },
new string[NUM_LANG]{ "Memory 3", "Memory 3", "Memory 3" },
new string[NUM_LANG]{ "Close Project", "Close Project", "Close Project" },
new string[NUM_LANG]{ "New Project", "New Project", "New Project" },
new string[NUM_LANG]{ "Open Project", "Open Project", "Open Project" },
new string[NUM_LANG]{ "Retrieve Project", "Retrieve Project", "Retrieve Project" },
new string[NUM_LANG]{ "Save Project As...", "Save Project As...", "Save Project As..." },
new string[NUM_LANG]{ "Save Project", "Save Project", "Save Project" },
new string[NUM_LANG]{ "Contacts", "Contacts", "Contacts" },
new string[NUM_LANG]{ "Project", "Project", "Project" },
new string[NUM_LANG]{ "Backup", "Backup", "Backup" },
new string[NUM_LANG]{ "Password", "Password", "Password" },
new string[NUM_LANG]{ "Clear Password", "Clear Password", "Clear Password" },
new string[NUM_LANG]{ "Presets", "Presets", "Presets" },
new string[NUM_LANG]{ "Bill of Materials", "Bill of Materials", "Bill of Materials" },
new string[NUM_LANG]{ "Settings", "Settings", "Settings" },
new string[NUM_LANG]{ "Object Properties", "Object Properties", "Object Properties" },
new string[NUM_LANG]{ "Min", "Min", "Min" },
new string[NUM_LANG]{ "Module Number", "Module Number", "Module Number" },
new string[NUM_LANG]{ "Module Type", "Module Type", "Module Type" },
new string[NUM_LANG]{ "Module Type Name", "Module Type Name", "Module Type Name" },
new string[NUM_LANG]{ "Model", "Model", "Model" },
new string[NUM_LANG]{ "Name", "Name", "Name" },
new string[NUM_LANG]{ "Number of Frequency Bands", "Number of Frequency Bands", "Number of Frequency Bands" },
new string[NUM_LANG]{ "Number of Inputs", "Number of Inputs", "Number of Inputs" },
new string[NUM_LANG]{ "Number of Outputs", "Number of Outputs", "Number of Outputs" },
new string[NUM_LANG]{ "Note", "Note", "Note" },
new string[NUM_LANG]{ "OK", "OK", "OK" },
new string[NUM_LANG]{ "Color", "Color", "Color" },
new string[NUM_LANG]{ "Object ID", "Object ID", "Object ID" },
new string[NUM_LANG]{ "Line Thickness", "Line Thickness", "Line Thickness" },
new string[NUM_LANG]{ "System", "System", "System" },
new string[NUM_LANG]{ "Others", "Others", "Others" },
new string[NUM_LANG]{ "Data Range", "Data Range", "Data Range" },
new string[NUM_LANG]{ "Parameter", "Parameter", "Parameter" },
new string[NUM_LANG]{ "Value Range", "Value Range", "Value Range" },
new string[NUM_LANG]{ "Presets", "Presets", "Presets" },
new string[NUM_LANG]{ "Page", "Page", "Page" },
new string[NUM_LANG]{ "Page Name", "Page Name", "Page Name" },
new string[NUM_LANG]{ "Parameter ID", "Parameter ID", "Parameter ID" },
new string[NUM_LANG]{ "Password", "Password", "Password" },
new string[NUM_LANG]{ "Password", "Password", "Password" },
new string[NUM_LANG]{ "Paste Parameter", "Paste Parameter", "Paste Parameter" },
new string[NUM_LANG]{ "Export Schematic", "Export Schematic", "Export Schematic" },
new string[NUM_LANG]{ "Import Device", "Import Device", "Import Device" },
new string[NUM_LANG]{ "Import Schematic", "Import Schematic", "Import Schematic" },
new string[NUM_LANG]{ "Send to Back", "Send to Back", "Send to Back" },
new string[NUM_LANG]{ "Bring to Front", "Bring to Front", "Bring to Front" },
new string[NUM_LANG]{ "Position", "Position", "Position" },
new string[NUM_LANG]{ "Preset Name", "Preset Name", "Preset Name" },
new string[NUM_LANG]{ "Project", "Project", "Project" },
new string[NUM_LANG]{ "Propagate Label", "Propagate Label", "Propagate Label" },
new string[NUM_LANG]{ "Preset", "Preset", "Preset" },
new string[NUM_LANG]{ "Copy", "Copy", "Copy" },
new string[NUM_LANG]{ "Name", "Name", "Name" },
new string[NUM_LANG]{ "Remove", "Remove", "Remove" },
new string[NUM_LANG]{ "Project Presets", "Project Presets", "Project Presets" },
new string[NUM_LANG]{ "Change Type", "Change Type", "Change Type" },
new string[NUM_LANG]{ "Rectangle", "Rectangle", "Rectangle" },
new string[NUM_LANG]{ "Recurring", "Recurring", "Recurring" },
new string[NUM_LANG]{ "Reset Parameter", "Reset Parameter", "Reset Parameter" },
new string[NUM_LANG]{ "Reverse", "Reverse", "Reverse" },
new string[NUM_LANG]{ "Reverse Status", "Reverse Status", "Reverse Status" },
new string[NUM_LANG]{ "Show Startup Window", "Show Startup Window", "Show Startup Window" },
new string[NUM_LANG]{ "Site Managers", "Site Managers", "Site Managers" },
new string[NUM_LANG]{ "Delete Backup", "Delete Backup", "Delete Backup" },
new string[NUM_LANG]{ "Delete Project", "Delete Project", "Delete Project" },
new string[NUM_LANG]{ "Load", "Load", "Load" },
new string[NUM_LANG]{ "Load Backup", "Load Backup", "Load Backup" },
new string[NUM_LANG]{ "Site Manager", "Site Manager", "Site Manager" },
new string[NUM_LANG]{ "Note", "Note", "Note" },
new string[NUM_LANG]{ "Enter a note for this backup", "Enter a note for this backup", "Enter a note for this backup" },
new string[NUM_LANG]{ "Save Backup", "Save Backup", "Save Backup" },
new string[NUM_LANG]{ "Projects", "Projects", "Projects" },
new string[NUM_LANG]{ "Backups", "Backups", "Backups" },
new string[NUM_LANG]{ "Sort by Name", "Sort by Name", "Sort by Name" },
new string[NUM_LANG]{ "Sort by Time", "Sort by Time", "Sort by Time" },
new string[NUM_LANG]{ "Project Details", "Project Details", "Project Details" },
new string[NUM_LANG]{ "Project Name", "Project Name", "Project Name" },
new string[NUM_LANG]{ "Data Directory", "Data Directory", "Data Directory" },
new string[NUM_LANG]{ "Save Preset", "Save Preset", "Save Preset" },
new string[NUM_LANG]{ "Schedule", "Schedule", "Schedule" },
new string[NUM_LANG]{ "Schematic Resource", "Schematic Resource", "Schematic Resource" },
new string[NUM_LANG]{ "Size", "Size", "Size" },
new string[NUM_LANG]{ "SoundKing", "SoundKing", "SoundKing" },
new string[NUM_LANG]{ "Source Label", "Source Label", "Source Label" },
new string[NUM_LANG]{ "Do not show this window at startup", "Do not show this window at startup", "Do not show this window at startup" },
new string[NUM_LANG]{ "Welcome", "Welcome", "Welcome" },
new string[NUM_LANG]{ "Create a new project.", "Create a new project.", "Create a new project." },
new string[NUM_LANG]{ "Open an existing project.", "Open an existing project.", "Open an existing project." },
new string[NUM_LANG]{ "Open the network view to work with the connected devices.", "Open the network view to work with the connected devices.", "Open the network view to work with the connected devices." },
new string[NUM_LANG]{ "Step", "Step", "Step" },
new string[NUM_LANG]{ "System Object Libraries", "System Object Libraries", "System Object Libraries" },
new string[NUM_LANG]{ "Scheduler", "Scheduler", "Scheduler" },
new string[NUM_LANG]{ "3rd Party Control", "3rd Party Control", "3rd Party Control" },
new string[NUM_LANG]{ "Web Server", "Web Server", "Web Server" },
new string[NUM_LANG]{ "Panels", "Panels", "Panels" },
new string[NUM_LANG]{ "Target", "Target", "Target" },
new string[NUM_LANG]{ "Target Value", "Target Value", "Target Value" },
new string[NUM_LANG]{ "Text Color", "Text Color", "Text Color" },
new string[NUM_LANG]{ "3rd Party", "3rd Party", "3rd Party" },
new string[NUM_LANG]{ "Threshold", "Threshold", "Threshold" },
new string[NUM_LANG]{ "Time", "Time", "Time" },
new string[NUM_LANG]{ "Logout after Timeout", "Logout after Timeout", "Logout after Timeout" },
new string[NUM_LANG]{ "Touch Panels", "Touch Panels", "Touch Panels" },
new string[NUM_LANG]{ "Amplifiers", "Amplifiers", "Amplifiers" },
new string[NUM_LANG]{ "Speakers", "Speakers", "Speakers" },
new string[NUM_LANG]{ "Type", "Type", "Type" },
new string[NUM_LANG]{ "Value", "Value", "Value" },
new string[NUM_LANG]{ "Value Limit", "Value Limit", "Value Limit" },
new string[NUM_LANG]{ "Width", "Width", "Width" },
new string[NUM_LANG]{ "X", "X", "X" },
new string[NUM_LANG]{ "DSP AEC", "DSP AEC", "DSP AEC" },
new string[NUM_LANG]{ "DSP AEC Network", "DSP AEC Network", "DSP AEC Network" },
new string[NUM_LANG]{ "DSP", "DSP", "DSP" },
new string[NUM_LANG]{ "DSP Network", "DSP Network", "DSP Network" },
new string[NUM_LANG]{ "Loading device information, please wait...", "Loading device information, please wait...", "Loading device information, please wait..." },
new string[NUM_LANG]{ "Delete Link", "Delete Link", "Delete Link" },
new string[NUM_LANG]{ "Controls", "Controls", "Controls" },
new string[NUM_LANG]{ "Generate 3rd Party String", "Generate 3rd Party String", "Generate 3rd Party String" },
new string[NUM_LANG]{ "3rd Party String", "3rd Party String", "3rd Party String" },
new string[NUM_LANG]{ "PA Network", "PA Network", "PA Network" },
new string[NUM_LANG]{ "Signal Processors", "Signal Processors", "Signal Processors" },
new string[NUM_LANG]{ "Signal Processors AEC", "Signal Processors AEC", "Signal Processors AEC" },
new string[NUM_LANG]{ "Signal Processors AEC Network", "Signal Processors AEC Network", "Signal Processors AEC Network" },
new string[NUM_LANG]{ "Signal Processors Network", "Signal Processors Network", "Signal Processors Network" },
new string[NUM_LANG]{ "PC", "PC", "PC" },
new string[NUM_LANG]{ "PC Network", "PC Network", "PC Network" },
new string[NUM_LANG]{ "Panels", "Panels", "Panels" },
new string[NUM_LANG]{ "Panels Network", "Panels Network", "Panels Network" },
new string[NUM_LANG]{ "Y", "Y", "Y" },
new string[NUM_LANG]{ "Data Type", "Data Type", "Data Type" },
new string[NUM_LANG]{ "Increment", "Increment", "Increment" },
new string[NUM_LANG]{ "Max Value", "Max Value", "Max Value" },
new string[NUM_LANG]{ "Min Value", "Min Value", "Min Value" },
new string[NUM_LANG]{ "Name", "Name", "Name" },
new string[NUM_LANG]{ "Raw Max", "Raw Max", "Raw Max" },
new string[NUM_LANG]{ "Raw Min", "Raw Min", "Raw Min" },
new string[NUM_LANG]{ "Read Only", "Read Only", "Read Only" },
new string[NUM_LANG]{ "Toggle", "Toggle", "Toggle" },
new string[NUM_LANG]{ "Export Application", "Export Application", "Export Application" },
new string[NUM_LANG]{ "Control Template Selection", "Control Template Selection", "Control Template Selection" },
new string[NUM_LANG]{ "No template available", "No template available", "No template available" },
new string[NUM_LANG]{ "Available templates", "Available templates", "Available templates" },
   };

		/// <summary>
		/// Private, so the only way to get an object is through Instance. The body is empty because
		/// the class keeps everything in static fields. Constructing the object sets up nothing:
		/// the table, the counter and the hashtable are static initialisers, ready before the first
		/// read of Instance.
		/// </summary>
		private EvlerioLabelText()
		{
		}

		/// <summary>
		/// Returns the single object and creates it on the first read. The class has no instance
		/// members besides this private constructor, so holding the object gives access to nothing
		/// the static members do not already give. Reading Instance is not needed before calling
		/// LabelTextInit, SetLanguage or either GetLabel overload.
		/// </summary>
		public static EvlerioLabelText Instance 
		{
			// Only a getter exists, so no caller can replace the stored object; each read goes
			// through the null check below.
			get 
			{
				// The null check makes creation lazy. The first read allocates the object, and
				// later reads find _instance set and go straight to the return. Nothing ever sets
				// _instance back to null, so the same object is returned for the rest of the
				// process, across any number of LabelTextInit and LabelTextCleanUp calls.
				if (_instance == null)
					_instance = new EvlerioLabelText( );

				// Hands back the shared reference; since the object has no fields, callers holding
				// it share nothing through it beyond the static state.
				return _instance;
			}
		}

		/// <summary>
		/// Open NewLabel.txt to record new label texts
		/// </summary>
		public static void LabelTextInit( )
		{
			// The path is a plain concatenation. The directory setting must therefore end with a
			// separator, or the file name joins onto the last folder name.
			string labelFilePath = EvlerioSystemSettings._user_system_directory + EvlerioSystemSettings._application_name + labelFileName;
			// Only the open is guarded. A missing directory, a denied path or a file already open
			// elsewhere all surface as exceptions from File.Open. File.Open with only a mode opens
			// for read and write with no sharing. While an earlier stream from this method is
			// still open, a second open of the same path therefore throws, and labelFile keeps
			// pointing at the earlier stream. Call LabelTextCleanUp before calling this again so
			// the new open can succeed.
			try
			{
				// FileMode.Create truncates an existing file, so each call starts an empty list.
				// labelTable is not cleared, though: texts recorded before a re-init are not
				// written again.
				labelFile = File.Open( labelFilePath, FileMode.Create );
			}
			catch(Exception ex)
			{
				// On failure the error is only reported and labelFile stays null. GetLabel(string)
				// then returns texts without recording them.
				EvlerioLogger.Log( EvlerioLogger.LOG_ERROR, ex.ToString( ) );
			}
		}

		/// <summary>
		/// Select the language; falls back to English when the name is unknown
		/// </summary>
		/// <param name="lang"></param>
		public static void SetLanguage( string lang )
		{
			// Records whether the loop found a match, and it is what the fallback below checks.
			// langIndex alone could not serve: a match at position 0 and an earlier value of 0
			// look the same.
			bool ret = false;
			// The language name must match one of the first NUM_LANG entries exactly. The
			// comparison uses string equality, so it is case-sensitive.
			for(int i=0; i<NUM_LANG; i++)
			{
				// Compares against positions 0 to NUM_LANG - 1 of EvlerioLiteral._languageString,
				// so a name's position in that list is the column it selects. A name at position
				// 2, for example, sets langIndex to 2, and every later lookup then reads the third
				// string of each row. The string == operator compares contents, not references, so
				// a name built at run time still matches a literal with the same characters. The
				// list must hold at least NUM_LANG names, or this indexing throws.
				if ( EvlerioLiteral._languageString[i] == lang)
				{
					// The new value takes effect for every later GetLabel(EvlerioLabelTextID) call
					// in the process, because langIndex is a shared static. Already fetched
					// strings keep their old language, so on-screen text changes only when it is
					// looked up again.
					langIndex = i;
					// Marks success so the fallback below is skipped and no warning is logged.
					ret = true;
					// Stops at the first match. If the name list repeated a name, the earlier
					// position would win and the later column would never be selected by that
					// name.
					break;
				}
			}
			// An unknown name resets to English instead of keeping the previous selection.
			if( ret == false )
			{
				// The warning is the fixed literal prefix followed by the rejected name as passed,
				// so the log shows exactly what failed to match, including any difference in
				// letter case or spacing.
				EvlerioLogger.Log( EvlerioLogger.LOG_WARNING, EvlerioLiteral.CLASSNEAM_XILICALABELTEXT_SETLANGUAGE_NOTMATCHTEXT + lang );
				// The fallback column is the numeric value of EvlerioLanguage.ENGLISH, not a
				// literal 0. It lands on the English texts only while that enum value matches the
				// English column of languageText, which is the first column in the table as
				// written. A failed call overrides an earlier valid choice: after a match on
				// French, an unknown name switches every later lookup back to this column.
				langIndex = (int)EvlerioLanguage.ENGLISH;
			}
		}

		/// <summary>
		/// translate from ID to labeltext for specified or corresponding language 
		/// </summary>
		/// <param name="labelID"> any one of EvlerioLabelTextID.XXXXXX (int) </param>
		/// <returns></returns>
		public static string GetLabel( EvlerioLabelTextID labelID )
		{
			// The enum value is used directly as the row index into languageText.
			int index = (int)labelID;
			// IDs above LAST_LABEL_VALUE produce a warning and return HYPHEN instead of throwing.
			if( (index  > LAST_LABEL_VALUE) )
			{
				// The ID is concatenated into the message through enum-to-string conversion. A
				// defined member prints its member name and an undefined numeric value prints the
				// number, so the log identifies the ID either way.
				EvlerioLogger.Log( EvlerioLogger.LOG_WARNING, EvlerioLiteral.CLASSNEAM_XILICALABELTEXT_GETLABEL_NOTMATCHID + labelID); 
				// Callers get HYPHEN rather than an exception, so a label bound to an out-of-range
				// ID shows that placeholder. For example, an ID of 626 is one past
				// LAST_LABEL_VALUE (625), fails the check above and lands here. Raising
				// LAST_LABEL_VALUE without adding matching rows to languageText would let such IDs
				// through to the array index instead.
				return EvlerioLiteral.HYPHEN;
			}
			// The text comes back unformatted. The caller applies its arguments, for example with
			// String.Format.
			return languageText[index][langIndex];
		}

		/// <summary>
		/// Return the given label text unchanged; a text not seen before is recorded into the label file
		/// with a new ID so it can be translated.
		/// </summary>
		/// <param name="newLabel"> label text </param>
		/// <returns></returns>
		public static string GetLabel(string newLabel)
		{
			// The lookup happens before the file check. A text seen while the file was closed is
			// not added here, so it is still recorded once the file is open.
			if ( labelTable.ContainsKey( newLabel ) )
				return newLabel;	// Avoid duplicate enter

			// Reached when LabelTextInit has not run, when its File.Open failed, or after
			// LabelTextCleanUp. The caller gets its text back in every case, so display never
			// depends on whether recording is active. Nothing is written and no state changes on
			// this path, so the same text is offered again on its next use.
			if ( labelFile == null )
				return newLabel;

			// The ID is assigned only when the text is actually written, so numbering in the file
			// has no gaps.
			++newLabelIndex;

			// The key is added before writing, so a text is not retried even if an append fails.
			labelTable.Add( newLabel, newLabel );
			// Holds the text's ID as decimal digits. The first recorded text gets 626:
			// newLabelIndex starts at LAST_LABEL_VALUE, which is 625, and the pre-increment above
			// raises it before this line reads it. The second text gets 627, and so on. Recorded
			// IDs therefore begin right after the last index that GetLabel(EvlerioLabelTextID)
			// accepts, which keeps them clear of every fixed row.
			string theline = Convert.ToString( newLabelIndex );
			// Each entry is written as the ID line, then one colon-wrapped copy of the text for
			// each of the three languages, then ENTRY_ALIGN. Translators replace the copies in
			// place.
			EvlerioUtility.FileAddText( labelFile, theline + "\r\n" );
			// First of the three copies, one per column of languageText. COLON on both sides marks
			// where the text begins and ends, so leading or trailing spaces, as in the table's
			// LevelIn entry, stay identifiable in the file. The text is written raw: a label that
			// contains a line break spreads over several lines of the file and shifts the
			// five-line layout of that entry.
			EvlerioUtility.FileAddText( labelFile, EvlerioLiteral.COLON + newLabel + EvlerioLiteral.COLON + "\r\n" );
			// Second copy, identical to the first. The file only seeds translation, so every copy
			// starts as the original text whatever the language.
			EvlerioUtility.FileAddText( labelFile, EvlerioLiteral.COLON + newLabel + EvlerioLiteral.COLON + "\r\n" );
			// Third copy. The count of copies is fixed at three by these lines and does not follow
			// NUM_LANG, so changing NUM_LANG also means changing how many copies are written here.
			EvlerioUtility.FileAddText( labelFile, EvlerioLiteral.COLON + newLabel + EvlerioLiteral.COLON + "\r\n" );
			EvlerioUtility.FileAddText( labelFile, EvlerioLiteral.ENTRY_ALIGN + "\r\n" );

			// Returns the same reference it received, like the two early returns above, so callers
			// see no difference between a text that was just recorded and one that was not.
			return newLabel;
		}

		/// <summary>
		/// Ends recording for the process or until the next LabelTextInit. Run it before calling
		/// LabelTextInit again and before the process exits, so the stream is closed and its handle
		/// released. The counter and the set of seen texts survive it, so recording after a re-init
		/// continues from the current state.
		/// </summary>
		public static void LabelTextCleanUp()
		{
			// Setting the field to null makes repeated calls harmless. It also turns off recording
			// in GetLabel(string) until LabelTextInit runs again.
			if (labelFile != null)
			{
				// Close flushes any bytes the FileStream still buffers and then releases the
				// operating system handle.
				labelFile.Close();
				// Once the field is null, GetLabel(string) takes its early return, and a later
				// LabelTextInit can open the same path again because no handle to it remains.
				labelFile = null;
			}
		}

	}
}
